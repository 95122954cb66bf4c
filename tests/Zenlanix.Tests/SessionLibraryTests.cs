using System.Linq;
using Data.Session.UI;
using DataSystem;
using TMPro;
using UnityEngine.UI;
using Xunit;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SessionLibraryTests
    {
        private readonly AppScene _app;

        public SessionLibraryTests(AppScene app) { _app = app; }

        [Fact]
        public void The_session_history_lists_a_recorded_session_and_opens_it_with_its_shots_and_club()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                // Two shots, which is the "2" the row must show below.
                var recorded = SessionWithShots.Record(facade, "Library player", "9i", 70f, 72f);
                // The session is ended first, so it is stored and shows in the history list.
                SessionWithShots.End();
                try
                {
                    MainMenuButtons.Play("SESSION HISTORY");
                    SessionButtonComponent row = null;
                    // Rows are named after the session id. The loop waits until this session's row
                    // exists.
                    CloudAppTests.FramesUntil(() => (row = UnityEngine.Object.FindObjectsOfType<SessionButtonComponent>().SingleOrDefault(r => r.name == "Session #" + recorded.Id)) != null);
                    Assert.Equal(new[] { "Library player", "2", "9i" }, new[] { "_playerName", "_totalShotCount", "_clubList" }.Select(text => SessionWithShots.Field<TMP_Text>(row, text).text));

                    // The row's load toggle, then the browser's load button.
                    SessionWithShots.Field<Toggle>(row, "_selectionToggle").isOn = true;
                    var browser = Zenlanix.UiManagment.Service.PagesController.Instance.GetElement<SessionBrowserPage>();
                    var loading = SessionWithShots.Field<SessionLoadingComponent>(browser.GetPageComponent<SessionBrowserPageComponent>(), "sessionLoadingComponent");
                    SessionWithShots.Field<Button>(loading, "_loadButton").onClick.Invoke();
                    // The browser closes once the load is done.
                    CloudAppTests.FramesUntil(() => !browser.CheckActive());

                    // Single fails if more than this one session is loaded.
                    var opened = ServiceLocator.Instance.SessionCoordinatorLoadingController.LoadedSessions.Single();
                    Assert.Equal(recorded.Id, opened.Id);
                    // Compares ball speeds in shot order, so the shots must be loaded in the order
                    // they were recorded.
                    Assert.Equal(recorded.ShotGroups.Single().Shots.Select(s => s.BallData.BallSpeed_MS), opened.ShotGroups.Single(g => g.ClubName == "9i").Shots.Select(s => s.BallData.BallSpeed_MS));
                }
                finally
                {
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void A_session_deleted_from_the_history_through_its_confirmation_is_gone_from_the_list_and_the_store()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                // A single shot is enough for the delete.
                var recorded = SessionWithShots.Record(facade, "Deleting player", "9i", 70f);
                SessionWithShots.End();
                MainMenuButtons.Play("SESSION HISTORY");
                SessionButtonComponent row = null;
                CloudAppTests.FramesUntil(() => (row = UnityEngine.Object.FindObjectsOfType<SessionButtonComponent>().SingleOrDefault(r => r.name == "Session #" + recorded.Id)) != null);

                // The row's delete, then the confirmation popup's confirm.
                SessionWithShots.Field<Button>(row, "_deleteButton").onClick.Invoke();
                var pages = Zenlanix.UiManagment.Service.PagesController.Instance;
                var popup = pages.GetElement<SessionDeleteConfirmationPopup>().GetPageComponent<SessionHistoryDeleteComponent>();
                SessionWithShots.Field<Button>(popup, "_confirmButton").onClick.Invoke();
                // Waits on the store first; the list is checked only after that.
                CloudAppTests.FramesUntil(() => AppScene.Wait(facade.GetHistorySessionsDataAsync()).All(s => s.Id != recorded.Id));
                // The list reloaded from the store.
                AppScene.Frames(30);

                // Confirming closes the popup.
                Assert.Null(pages.GetElement<SessionDeleteConfirmationPopup>());
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SessionButtonComponent>(), r => r.name == "Session #" + recorded.Id);

                // Back to the main menu with the browser's back button.
                var header = SessionWithShots.Field<UniversalHeaderComponent>(pages.GetElement<SessionBrowserPage>().GetPageComponent(), "_universalHeaderComponent");
                SessionWithShots.Field<UnityEngine.GameObject>(header, "_backButton").GetComponent<Button>().onClick.Invoke();
                // Two frames let the main menu show before the next test.
                AppScene.Frames(2);
            });
        }
    }
}

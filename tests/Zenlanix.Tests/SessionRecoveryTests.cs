using System.Linq;
using System.Reflection;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using UnityEngine;
using Xunit;
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SessionRecoveryTests
    {
        private readonly AppScene _app;

        public SessionRecoveryTests(AppScene app) { _app = app; }

        [Fact]
        public void A_session_left_unfinished_is_recovered_with_its_shots_by_the_next_starts_prompt()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                var left = SessionWithShots.Record(facade, "Recovery player", "7i", 90f, 94f, 98f);
                var prompt = (GameObject)null;
                try
                {
                    // The range records the quit as not done (a bool's text) until the session is ended.
                    Assert.Equal("False", PlayerPrefs.GetString("LastQuit"));

                    // The next start's recovery page, a copy of the scene's: it checks for the session a second after it starts
                    // and shows its prompt; its recover button brings the player's last session back from storage.
                    var canvas = Object.FindObjectOfType<UIScreenCollector>().GetCanvas("Canvas-SessionRecovery");
                    canvas.SetActive(true);
                    prompt = _app.Scene.Context.Container.InstantiatePrefab(canvas, canvas.transform.parent);
                    AppScene.Frames(120);
                    var page = prompt.GetComponent<SessionRecoveryPageComponent>();
                    Assert.True(SessionWithShots.Field<GameObject>(page, "childPanel").activeSelf && SessionWithShots.Field<GameObject>(page, "blockerPanel").activeSelf);
                    page.OnStartRecoveryButtonClick();
                    CloudAppTests.FramesUntil(() => facade.GetActiveSession() is { } session && session != left);

                    var recovered = facade.GetActiveSession();
                    Assert.Equal(left.Id, recovered.Id);
                    var shots = recovered.ShotGroups.Single(group => group.ClubName == "7i").Shots;
                    Assert.Equal(left.ShotGroups.Single(group => group.ClubName == "7i").Shots.Select(s => s.BallData.BallSpeed_MS), shots.Select(s => s.BallData.BallSpeed_MS));
                    Assert.True(ServiceLocator.Instance.AppWorkflowManager.CheckState<ActiveSessionState>());
                }
                finally
                {
                    if (prompt != null) Object.Destroy(prompt);
                    SessionWithShots.End();
                }
            });
        }
    }
}

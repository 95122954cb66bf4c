using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.SaveDataModels;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using ExcelConverter;
using SytaTra.Models.ClubRecommendation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenlanix.Components.Popups;
using Zenlanix.PerformanceFitting;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SignatureFitTests
    {
        private readonly AppScene _app;

        public SignatureFitTests(AppScene app) { _app = app; }

        /// <summary>The signature fit from the main menu's card, behind its licence (which stays in force): the card that the
        /// passed check adds, the fitting database downloaded through the app's publication call and a driver of it in the
        /// inventory, as the brand management's licensed screen fetches and keeps them. The player selection's Next and the
        /// information page start the questionnaire, whose brand and model questions offer the database's clubs; its results
        /// hold the answers given with its buttons, and the recommendation algorithm the fit made on the downloaded database
        /// (behind the SDK key, as 007's tests begin) recommends clubs of it. The player's shots in the hit-shots step that
        /// follows count to its ten, bring its tendency question, and their average is handed on.</summary>
        [Fact]
        public void The_signature_fit_card_runs_the_questionnaire_on_the_downloaded_database()
        {
            Guid token = CloudAppTests.Register("fitting-player", "fitting-secret");
            var facade = _app.Scene.Context.Container.Resolve<DataSystem.DataSystemFacade>();
            var uiManager = _app.Scene.Context.Container.Resolve<IUiManager>();
            var driver = new InventoryClubModel { brand = "Acme", type = "Drivers", model = "Alpha", loft = "10.5", hand = "Right" };
            _app.Main(() =>
            {
                var inventory = ((BrandManagementDataModel)ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.BrandManagement)).clubsInStock;
                var menu = UnityEngine.Object.FindObjectOfType<MainMenuController>(true);
                menu.AddSfeToMainMenu();
                var published = new TaskCompletionSource<PublicationResponse>();
                ServiceLocator.Instance.NetworkManager.GetLatestPublication(token, published.SetResult, () => published.SetException(new Exception("no publication")));
                var publication = AppScene.Wait(published.Task);
                // A day-older publication's database is stored; the next one's download fails (its address answers 404),
                // its caller is still called back, and the latest is fetched at the next check and its files rewritten, not
                // skipped as already stored.
                var made = false;
                new PerformanceFittingDatabaseController(new PublicationResponse { Published = publication.Published.AddDays(-1), Url = publication.Url }, () => made = true);
                CloudAppTests.FramesUntil(() => made);
                made = false;
                new PerformanceFittingDatabaseController(new PublicationResponse { Published = publication.Published, Url = publication.Url + ".missing" }, () => made = true);
                CloudAppTests.FramesUntil(() => made);
                var heads = Application.persistentDataPath + "/PerformanceFitting/PerformanceFittingHeads.csv";
                var stored = File.GetLastWriteTimeUtc(heads);
                made = false;
                new PerformanceFittingDatabaseController(publication, () => made = true);
                CloudAppTests.FramesUntil(() => made);
                Assert.True(File.GetLastWriteTimeUtc(heads) > stored);
                inventory.Add(driver);
                SessionWithShots.Wait(facade.CreatePlayer("fitter"));
                try
                {
                    MainMenuButtons.Play("SIGNATURE FIT");
                    var fit = (SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState();
                    var selection = uiManager.GetElement<PlayerSelectionPage>().GetPageComponent<PlayerSelectionPageComponent>().GetPlayerSelectionComponent();
                    // The player's row selects the player (its toggle calls the selection component); Next starts the fit.
                    selection.SetSelectedPlayer(AppScene.Wait(facade.FetchPlayerByUsernameAsync("fitter")));
                    SessionWithShots.Field<Button>(selection, "_nextButton").onClick.Invoke();
                    AppScene.Frames(10);
                    SessionWithShots.Field<Button>(uiManager.GetElement<PerformanceFittingInformationPage>().GetPageComponent<PerformanceFittingInformationPageComponent>(), "_okButton").onClick.Invoke();
                    AppScene.Frames(10);

                    // The questionnaire's panels, one at a time on its page; a panel's answers are the buttons in its host.
                    var page = uiManager.GetElement<PerformanceFittingPage>().GetPageComponent<PerformanceFitMain>();
                    T Panel<T>() where T : Component => page.GetHost().GetComponentInChildren<T>();
                    T[] Answers<T>(Component panel) => SessionWithShots.Field<Transform>(panel, "_host").GetComponentsInChildren<T>();
                    void Press(Component answer, string button = "_button")
                    {
                        SessionWithShots.Field<Button>(answer, button).onClick.Invoke();
                        AppScene.Frames(2);
                    }

                    var handicap = Panel<PerformanceFitHandicapInput>();
                    SessionWithShots.Field<TMP_InputField>(handicap, "_inputField").text = "5";
                    Press(handicap, "_nextButton");
                    Press(Answers<ClubCategorySelectionButton>(Panel<PerformanceFitClubCategory>()).First());
                    var brands = Answers<ClubBrandSelectionButton>(Panel<PerformanceFitClubBrand>());
                    Assert.Equal(new[] { "Acme", "Birdie", "Condor", "Dunlin" }, brands.Select(brand => SessionWithShots.Field<TMP_Text>(brand, "_label").text));
                    Press(brands.First());
                    var models = Answers<ClubModelSelectionButton>(Panel<PerformanceFitClubModel>());
                    Assert.Equal(new[] { "Alpha", "Alpha HL" }, models.Select(model => SessionWithShots.Field<TMP_Text>(model, "_label").text));
                    Press(models.First());
                    Press(Answers<ClubDriverLoftSelectionButton>(Panel<PerformanceFitDriverLoft>()).First());
                    Press(Panel<PerformanceFitDriverFlex>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitShotHeight>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitShotHeightDesired>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitDirectionTendency>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitDirectionTendencyDesired>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitShotShape>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitShotShapeDesired>(), "_dontKnowButton");
                    Press(Panel<PerformanceFitPrimaryObjective>(), "_dontKnowButton");
                    Press(Answers<AestheticsSelectionButton>(Panel<PerformanceFitDriverAesthetics>()).First());
                    // No brand excluded: the next button the panel puts in the page's footer.
                    page.GetFooterHost.GetComponentInChildren<Button>().onClick.Invoke();
                    AppScene.Frames(2);
                    var results = Panel<PerformanceFitDisplayResults>();
                    Assert.Equal(new[] { "Driver", "Acme", "Alpha" }, new[] { "_categoryText", "_brandText", "_modelText" }.Select(text => SessionWithShots.Field<TMP_Text>(results, text).text));

#pragma warning disable CS0618 // the overload the app calls
                    var response = fit.RecommendationAlgorithm.GenerateClubRecommendationsAsync(new GamerInput
                    {
                        ClubReferenceId = "C10", BallSpeed_mps = 67, ClubSpeed_mps = 44.7, LaunchAngle_deg = 11, TotalSpin_rpm = 2900, Loft_deg = 10.5,
                        Handicap = 10, Handedness = Handedness.RightHanded, NumberOfDesiredPredictions = 10,
                    }, SortBy.TotalDistance).AsTask().GetAwaiter().GetResult();
#pragma warning restore CS0618
                    var recommended = response.ClubRecommendations.ToList();
                    Assert.NotEmpty(recommended);
                    Assert.All(recommended, club => Assert.NotNull(fit.GetQuestionnaireDataFacade().GetClubItemData(club.ClubHeadReferenceId)));

                    // The results' next button and the information page's OK start the hit-shots step: the player's ten shots
                    // count on its club panel, whose tendency question then shows; its Yes hands on the shots' average and goes
                    // on to the potential page, where the fit stops: the page raises the simulated shot of the optimal figures,
                    // whose only listener, the development toolbar's coordinator, needs a device (none can be made here).
                    page.GetFooterHost.GetComponentsInChildren<Button>().Last().onClick.Invoke();
                    AppScene.Frames(10);
                    SessionWithShots.Field<Button>(uiManager.GetElement<PerformanceFittingInformationPage>().GetPageComponent<PerformanceFittingInformationPageComponent>(), "_okButton").onClick.Invoke();
                    AppScene.Frames(60);
                    var shots = ToolbarShots.Feed(Enumerable.Range(0, 10).Select(i => ToolbarShots.Launch(140 + i, 12, 2600)).ToArray());
                    var clubPanel = uiManager.GetElement<PerformanceFittingClubPanel>().GetPageComponent<PerformanceFittingClubPanelComponent>();
                    Assert.Equal(new[] { "10", "10" }, new[] { clubPanel.currentShotsValue.text, clubPanel.targetShotsValue.text });
                    Assert.True(clubPanel.tendentionPanel.activeSelf);
                    // What the click throws at that stop the engine would log; the fit's average is handed on before it.
                    _ = Record.Exception(clubPanel.tendentionYesButton.onClick.Invoke);
                    Assert.Equal(shots.Average(shot => shot.BallData.BallSpeed_MS), fit.GetAverageShot().BallData.BallSpeed_MS, 3);

                    // The potential page waits for one shot (in place of the simulated one) before it lets go of the shots; then the
                    // header's back-to-main-menu button and the end-session dialog's confirm end the fit's session, to the main menu.
                    ToolbarShots.Feed(ToolbarShots.Launch(140, 12, 2600));
                    SessionWithShots.End();
                    Assert.IsType<AppMenuState>(ServiceLocator.Instance.AppWorkflowManager.GetState());
                }
                finally
                {
                    inventory.Remove(driver);
                    menu.RemoveSfe();
                }
            });
        }

        /// <summary>A table column's header clicked during the signature fit shows the column selector over it without its
        /// remove button, as the header's own remove button is hidden then.</summary>
        [Fact]
        public void A_table_header_clicked_during_the_signature_fit_shows_the_column_selector_without_its_remove_button()
        {
            _app.Main(() =>
            {
                var workflow = ServiceLocator.Instance.AppWorkflowManager;
                var holder = new GameObject("TableColumnSelector");
                holder.AddComponent<RectTransform>();
                var selector = Host.ScenePlaceholders.Carrying<TableColumnSelector>(holder);
                try
                {
                    workflow.SetState<SignatureFitState>();
                    Zenlanix.EventSystem.EventManager.Instance.GetEvent<Zenlanix.EventSystem.OnTableColumnIndexChangedEvent>().InvokeDragEvent(null, 1, 0);
                    Assert.True(holder.activeSelf);
                    Assert.False(SessionWithShots.Field<Button>(selector, "removeButton").gameObject.activeSelf);
                }
                finally
                {
                    workflow.SetState<AppMenuState>();
                    UnityEngine.Object.Destroy(holder);
                    AppScene.Frames(1);
                }
            });
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using ExcelConverter;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Providers;
using UnityEngine;
using Xunit;
using Zenlanix.Data.Encryption;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SignatureFitTests
    {
        private readonly AppScene _app;

        public SignatureFitTests(AppScene app) { _app = app; }

        /// <summary>The fitting database comes down through the app's publication call, as the brand management screen
        /// fetches it; the questionnaire is built from the files the app makes of it, and the recommendation the signature
        /// fit starts is made from the same downloaded database (behind the SDK key, as 007's tests begin).</summary>
        [Fact]
        public void The_questionnaire_is_built_from_the_downloaded_database_and_a_recommendation_comes_back()
        {
            Guid token = CloudAppTests.Register("fitting-player", "fitting-secret");
            _app.Main(() =>
            {
                var published = new TaskCompletionSource<PublicationResponse>();
                ServiceLocator.Instance.NetworkManager.GetLatestPublication(token, published.SetResult, () => published.SetException(new Exception("no publication")));
                var publication = AppScene.Wait(published.Task);
                var made = false;
                new PerformanceFittingDatabaseController(publication, () => made = true);
                CloudAppTests.FramesUntil(() => made);

                var questionnaire = new QuestionnaireDataFacade();
                Assert.Equal(new[] { "Acme", "Birdie", "Condor", "Dunlin" }, questionnaire.GetUniqueBrands());
                Assert.Equal("Classic", Assert.Single(questionnaire.GetAllClubsByBrand("Dunlin")).Model);
                Assert.Equal(new[] { "Alpha", "Alpha HL" }, questionnaire.GetUniqueModels("Acme", "driver"));

                // SignatureFitState's recommendation algorithm, on the database path and key it uses.
#pragma warning disable CS0618 // the overload the app calls
                var algorithm = new LocalClubRecommendationAlgorithmServiceProvider().GetService(
                    Application.persistentDataPath + "/PerformanceFitting/PerformanceFittingDB.xlsx", new EncryptionController().GetKey(true));
#pragma warning restore CS0618
                var response = algorithm.GenerateClubRecommendationsAsync(new GamerInput
                {
                    ClubReferenceId = "C10", BallSpeed_mps = 67, ClubSpeed_mps = 44.7, LaunchAngle_deg = 11, TotalSpin_rpm = 2900, Loft_deg = 10.5,
                    Handicap = 10, Handedness = Handedness.RightHanded, NumberOfDesiredPredictions = 10,
                }, SortBy.TotalDistance).AsTask().GetAwaiter().GetResult();
                var recommended = response.ClubRecommendations.ToList();
                Assert.NotEmpty(recommended);
                Assert.All(recommended, club => Assert.NotNull(questionnaire.GetClubItemData(club.ClubHeadReferenceId)));
            });
        }
    }
}

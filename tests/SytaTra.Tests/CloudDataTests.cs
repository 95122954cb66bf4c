using CloudApi;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using OfficeOpenXml;
using SytaTra.Clients;
using SytaTra.Exceptions;
using SytaTra.Models.Account;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Models.Competition;
using SytaTra.Models.League;
using SytaTra.Models.Shots;
using SytaTra.Services;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SytaTra.Tests
{
    /// <summary>
    /// 002's recommendation and league services as the program calls them: optimals, club search, brands and images,
    /// recommendations for the player's hand, the fitting database's publication, leagues, joining and the leaderboard.
    /// </summary>
    public sealed partial class CloudServicesTests
    {
        /// <summary>
        /// Recommendation calls go through a logged-in token against the in-process server.
        /// </summary>
        [Fact]
        public async Task Recommendation_routes_answer_from_the_optimal_chart_and_the_club_catalogue()
        {
            Guid token = await RegisterAndLoginAsync("fitter");
            var service = new RecommendationService(_selmeDex);

            // Two different speed and angle-of-attack inputs must give different chart rows, so
            // the lookup depends on both inputs.
            OptimalModel slow = Assert.Single(await service.GetOptimalsAsync(token, 35, -2)), fast = Assert.Single(await service.GetOptimalsAsync(token, 50, 4));
            Assert.NotEqual((slow.LaunchAngleDeg, slow.SpinRpm), (fast.LaunchAngleDeg, fast.SpinRpm));

            var acme = (await service.SearchClubsAsync(token, new SearchClubsRequest { ClubBrand = "Acme" })).ToList();
            // The flex filter narrows Birdie's clubs to the single stiff one, C05.
            var stiffBirdie = (await service.SearchClubsAsync(token, new SearchClubsRequest { ClubBrand = "Birdie", ShaftFlex = ShaftFlex.S })).ToList();
            Assert.Equal(new[] { "C01", "C02", "C03" }, acme.Select(c => c.ClubReferenceId));
            Assert.Equal("Alpha HL", acme[2].Head.Model);
            Assert.Equal("C05", Assert.Single(stiffBirdie).ClubReferenceId);

            // Brand names are expected in alphabetical order.
            Assert.Equal(new[] { "Acme", "Birdie", "Condor", "Dunlin" }, (await service.GetClubBrandsAsync(token)).Select(b => b.Name));
            string acmeLogo = Assert.Single(await service.GetClubBrandImagesAsync(token, "Acme")).ImagePath, birdieLogo = Assert.Single(await service.GetClubBrandImagesAsync(token, "Birdie")).ImagePath;
            Assert.NotEqual(acmeLogo, birdieLogo);
            Assert.NotEqual(Assert.Single(await service.GetClubImagesAsync(token, "C01")).ImagePath, Assert.Single(await service.GetClubImagesAsync(token, "C02")).ImagePath);
            // An unknown club reference gives an empty list, not an error.
            Assert.Empty(await service.GetClubImagesAsync(token, "C99"));

            // The same player's shot, right- and left-handed: the left-handed list has no right-handed-only heads.
            Guid session = await service.CreateSessionAsync(token);
            // Ten predictions is more than the six heads returned, so the lists show every match.
            var input = new GamerInput { ClubSpeed_mps = 45, AngleOfAttack_deg = 2, LaunchAngle_deg = 9, TotalSpin_rpm = 3200, Handedness = Handedness.RightHanded, NumberOfDesiredPredictions = 10 };
            var right = (await service.CreateClubRecommendationAsync(token, session, input)).ClubRecommendations.Select(r => r.ClubHeadReferenceId).ToList();
            input.Handedness = Handedness.LeftHanded;
            // Both filters apply at once, so the left-handed list loses right-handed-only heads
            // and Condor's heads; this test does not separate the two.
            input.ExcludedBrands = new[] { "Condor" };
            var left = (await service.CreateClubRecommendationAsync(token, session, input)).ClubRecommendations.Select(r => r.ClubHeadReferenceId).ToList();
            // Sorted by ID because only membership is checked here, not rank.
            Assert.Equal(new[] { "H01", "H02", "H03", "H04", "H05", "H06" }, right.OrderBy(id => id));
            Assert.Equal(new[] { "H01", "H03", "H04" }, left.OrderBy(id => id));

            // The latest publication: the sample database at a dated URL, in the app's sheet names.
            PublicationResponse publication = await service.GetLatestPublicationAsync(token);
            // The publication URL is downloaded directly, so it must point at something reachable
            // from the test.
            using var http = new HttpClient();
            using var package = new ExcelPackage(new MemoryStream(await http.GetByteArrayAsync(publication.Url)));
            // Sheet order is part of the check, not just the names.
            Assert.Equal(new[] { "Clubs", "Heads", "Shafts", "Grips", "Test shots", "Images" }, package.Workbook.Worksheets.Select(s => s.Name));
            // The publication date appears in the URL as yyyy-MM-dd.
            Assert.Contains(publication.Published.ToString("yyyy-MM-dd"), publication.Url);
        }

        [Fact]
        public async Task League_routes_answer_from_the_league_file_and_the_scores_sent()
        {
            var leagues = new LeagueService(_selmeDex);
            // The league file holds exactly one public and one private league.
            League open = Assert.Single(await leagues.GetLeaguesAsync(new LeagueParams { Type = LeagueType.Public }));
            League members = Assert.Single(await leagues.GetLeaguesAsync(new LeagueParams { Type = LeagueType.Private }));
            Assert.NotEqual(open.Guid, members.Guid);
            Guid seasonGuid = Assert.Single(open.Seasons).Guid;
            FullSeason season = await leagues.GetFullSeasonAsync(seasonGuid);
            Assert.Equal(new[] { "LongestDrive", "ClosestToThePin" }, season.Competitions.Select(c => c.GameType));

            // Two members drive in the season's long-drive event; the longer drive leads the league.
            var players = new[] { ("ida", 231f), ("jon", 248f) };
            // Each player registers, joins, competes once in the long-drive event and completes
            // before the board is read.
            foreach (var (name, distance) in players)
            {
                Guid token = await RegisterAndLoginAsync(name);
                await leagues.JoinLeagueAsync(new LeagueJoinParams { LeagueGuid = open.Guid, AuthorizationToken = token });
                // A wrong password for the private league raises LeagueException; joining the
                // public one needs no password.
                await Assert.ThrowsAsync<LeagueException>(() => leagues.JoinLeagueAsync(new LeagueJoinParams { LeagueGuid = members.Guid, Password = "wrong", AuthorizationToken = token }));
                var competitions = new CompetitionService(_selmeDex);
                Guid session = (await competitions.StartCompeteSessionAsync(new StartCompeteSessionParams { GameType = "LongestDrive", AuthorizationToken = token })).SessionGuid;
                await competitions.Enroll(new EnrollParams { SessionGuid = session, CompetitionGuid = season.Competitions[0].Guid, AuthorizationToken = token });
                await new ShotService(_selmeDex).LongestDriveShot(new LongestDriveParams { AuthorizationToken = token, SessionID = session, Distance_M = distance });
                await competitions.Complete(new CompleteParams { SessionGuid = session, CompetitionGuid = season.Competitions[0].Guid, AuthorizationToken = token });
            }

            LeagueLeaderboard board = await leagues.GetLeaderboardAsync(new LeagueLeaderboardParams { SeasonGuid = seasonGuid });
            Assert.Equal(new[] { "jon", "ida" }, board.Entries.Select(e => e.Username));
            // The scores are not the distances; the longer drive gets the higher score and leads
            // the board.
            Assert.Equal(new[] { 2.0, 1.0 }, board.Entries.Select(e => e.Score));
            Assert.Equal("jon", board.Winner);
            // Participants counts both joins to the public league.
            Assert.Equal(2, Assert.Single(await leagues.GetLeaguesAsync(new LeagueParams { Type = LeagueType.Public, LeagueGuid = open.Guid })).Participants);
        }
    }
}

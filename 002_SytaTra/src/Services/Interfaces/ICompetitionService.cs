using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Leaderboard;
using SytaTra.Models.Competition.Public;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// CompetitionService's public surface.
    /// </summary>
    public interface ICompetitionService
    {
        Task<StartSessionCompeteResult> StartCompeteSessionAsync(StartCompeteSessionParams startCompeteSessionParams);

        Task EndSessionAsync(EndCompeteSessionParams endSessionParams);

        /// <summary>
        /// Enroll, Complete and the members below lack the Async suffix but still return tasks.
        /// </summary>
        Task Enroll(EnrollParams enrollParams);

        Task Complete(CompleteParams completeParams);

        Task<PublicCompetitionResult> GetCompetition(CompetitionParams competitionParams);

        Task<List<PublicCompetitionResult>> GetPublicCompetitions(PublicCompetitionParams publicCompetitionsParams);

        /// <summary>
        /// Returns a single competition, unlike the list GetPublicCompetitions returns.
        /// </summary>
        Task<PublicCompetitionResult> GetPrivateCompetition(PrivateCompetitionParams privateCompetitionsParams);

        Task<CompetitionLeaderboardResults> GetCompetitionLeaderboard(CompetitionLeaderboardParams leaderboardParams);

        /// <summary>
        /// Each Create method returns a Guid, and each has an Update twin below that takes the same
        /// params type.
        /// </summary>
        Task<Guid> CreateCompetitionTournament(CompetitionTournamentParams tournamentParams);

        Task<Guid> CreateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams);

        Task<Guid> CreateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams);

        Task<Guid> CreateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams);

        Task UpdateCompetitionTournament(CompetitionTournamentParams tournamentParams);

        Task UpdateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams);

        Task UpdateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams);

        Task UpdateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams);

        /// <summary>
        /// One delete call serves all four competition kinds.
        /// </summary>
        Task DeleteCompetition(CompetitionDeleteParams deleteCompetitionParams);
    }
}

using System;
using System.Collections.Generic;
using SytaTra.Models.League;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// LeagueService's public surface.
    /// </summary>
    public interface ILeagueService
    {
        Task JoinLeagueAsync(LeagueJoinParams joinParams);

        Task LeaveLeagueAsync(LeagueLeaveParams leaveParams);

        Task<List<League>> GetLeaguesAsync(LeagueParams leagueParams);

        /// <summary>
        /// Takes the user id and token as plain arguments, unlike the join and leave calls.
        /// </summary>
        Task<List<League>> GetUserLeaguesAsync(int userId, Guid authToken);

        /// <summary>
        /// Takes no authorization token, unlike the user-specific query above.
        /// </summary>
        Task<FullSeason> GetFullSeasonAsync(Guid seasonGuid);

        Task<LeagueLeaderboard> GetLeaderboardAsync(LeagueLeaderboardParams leaderboardParams);
    }
}

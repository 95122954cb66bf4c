using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using SelmeDex;
using SelmeDex.Models;

namespace SelmeDex.Apis.Zenlanix
{
    /// <summary>
    /// The same session operations as ISessionsApi, with each call keyed by player id and the auth
    /// token passed in. GetSessionByGuid takes the auth token before the guid. GetSessionByGuid and
    /// GetSessions take no cancellation token, so they cannot be cancelled.
    /// </summary>
    public interface ISessionsWithAuthCenter<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Starts a session and returns an id of the new session.
        /// </summary>
        /// <returns></returns>
        Task<string> StartSessionAsync(int playerId, TSessionModel session, string auth, string location, CancellationToken cancellationToken);

        /// <summary>
        /// Deletes a session.
        /// </summary>
        /// <returns></returns>
        Task<string> DeleteSession(int playerId, string guid, string authToken, CancellationToken cancellationToken);

        /// <summary>
        /// Updates a session
        /// </summary>
        /// <returns></returns>
        Task UpdateSession(int playerId, string sessionGuid, string name, string notes, string authToken, CancellationToken cancellationToken);

        /// <summary>
        /// Gets a session
        /// </summary>
        /// <returns></returns>
        Task<GetSessionByGuidResponse> GetSessionByGuid(int playerId, string authToken, string sessionGuid);

        /// <summary>
        /// Gets a summary of all sessions after a given date.
        /// </summary>
        /// <returns></returns>
        Task<List<SessionResultItem>> GetSessions(int playerId, string authToken, DateTime dateTime);
    }
}

/*
 * Puts player-aware wrappers around SessionsApi for a REST session service. Each public method
 * takes an extra playerId and forwards the other arguments to the matching base method unchanged.
 * It also hands the base method a callback that passes the raw response and that playerId to a
 * ZenlanixAPIErrorHandler. The handler can then flag that player for re-authentication. The
 * results of the base calls are returned as they are.
 */
using SelmeDex.Apis;
using SelmeDex.Models;
using RestSharp;
using System;
using System.Collections.Generic;

namespace SelmeDex.Apis.Zenlanix
{
    public class SessionsWithAuthCenter<TSessionModel, TShotModel> : SessionsApi<TSessionModel, TShotModel>, ISessionsWithAuthCenter<TSessionModel, TShotModel> where TSessionModel : Session<TSessionModel, TShotModel>, new() where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Shared by all five wrappers. Each wrapper's lambda captures its own playerId, so one
        /// handler serves many players.
        /// </summary>
        ZenlanixAPIErrorHandler errorHandler;
        public SessionsWithAuthCenter(RestClient client, ZenlanixAPIErrorHandler errorHandler) : base(client)
        {
            this.errorHandler = errorHandler;
        }

        /// <summary>
        /// The playerId appears only in the callback, because the base delete call itself does not
        /// take a player.
        /// </summary>
        public async System.Threading.Tasks.Task<string> DeleteSession(int playerId, string guid, string authToken, System.Threading.CancellationToken cancellationToken)
        {
            return await base.DeleteSession(guid, authToken, cancellationToken, (response)=>errorHandler.OnResponse(playerId, response));
        }

        /// <summary>
        /// This overload has no cancellation token, so it matches the base signature, which takes
        /// none.
        /// </summary>
        public async System.Threading.Tasks.Task<GetSessionByGuidResponse> GetSessionByGuid(int playerId, string authToken, string sessionGuid)
        {
            return await base.GetSessionByGuid(authToken, sessionGuid, (response)=>errorHandler.OnResponse(playerId,response));
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.List<SessionResultItem>> GetSessions(int playerId, string authToken, DateTime dateTime)
        {
            return await base.GetSessions(authToken, dateTime, (response) => errorHandler.OnResponse(playerId, response));
        }

        /// <summary>
        /// The session object and location pass straight through, and the returned string comes
        /// from the base method unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<string> StartSessionAsync(int playerId, TSessionModel session, string auth, string location, System.Threading.CancellationToken cancellationToken)
        {
            return await base.StartSessionAsync(session, auth, location, cancellationToken, (response) => errorHandler.OnResponse(playerId, response));
        }

        /// <summary>
        /// Returns no value, so failures show only as exceptions from the base call or as handler
        /// callbacks.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateSession(int playerId,string sessionGuid, string name, string notes, string authToken, System.Threading.CancellationToken cancellationToken)
        {
            await base.UpdateSession(sessionGuid, name, notes, authToken, cancellationToken, (response) => errorHandler.OnResponse(playerId, response));
        }
    }
}

using SelmeDex.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelmeDex
{
    /// <summary>
    /// Argument order differs between calls, and the compiler will not catch a swap because the
    /// arguments are all strings. GetSessionByGuid takes the auth token before the guid, while
    /// DeleteSession takes the guid first. UpdateSession takes the guid, name and notes before the
    /// token. GetSessionByGuid and GetSessions take no cancellation token. onError receives the raw
    /// RestSharp response.
    /// </summary>
    public interface ISessionsApi<TSessionModel,TShotModel> 
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Starts a session asynchronously
        /// </summary>
        /// <param name="StartSessionAsync"></param>
        /// <param name="Unused"></param>
        /// <returns></returns>
        Task<string> StartSessionAsync(TSessionModel session, string auth, string location, CancellationToken cancellationToken,
            Action<IRestResponse> onError = null);

        /// <summary>
        /// Deletes a session.
        /// </summary>
        /// <param name="DeleteSession"></param>
        /// <param name="AuthToken"></param>
        /// <param name="Unused"></param>
        /// <returns></returns>
        Task<String> DeleteSession(string guid, string authToken, CancellationToken cancellationToken, Action<IRestResponse> onError = null);

        /// <summary>
        /// Gets a session.
        /// </summary>
        /// <param name="GetSessionByGuid"></param>
        /// <param name="AuthToken"></param>
        /// <returns></returns>
        Task<GetSessionByGuidResponse> GetSessionByGuid(string authToken, string guid, Action<IRestResponse> onError = null);

        /// <summary>
        /// Sets the session's name and/or notes
        /// </summary>
        /// <param name="UpdateSession"></param>
        /// <param name="Unused"></param>
        /// <returns></returns>
        Task UpdateSession(string sessionGuid, string name, string notes, string authToken, CancellationToken cancellationToken,  Action<IRestResponse> onError = null);

        /// <summary>
        /// Gets sessions that occocured after a given time
        /// </summary>
        /// <param name="GetSessions"></param>
        /// <param name="Unused"></param>
        /// <returns></returns>
        Task<List<SessionResultItem>> GetSessions(string authToken, DateTime startDate, Action<IRestResponse> onError = null);
    }
}

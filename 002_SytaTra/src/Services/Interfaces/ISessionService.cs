using System;
using System.Threading.Tasks;
using SytaTra.Models;
using SytaTra.Models.Sessions;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// SessionService's public surface.
    /// </summary>
    public interface ISessionService
    {
        Task<StartPlaySessionResult> StartPlaySessionAsync(StartPlaySessionParams startPlaySessionParams);

        Task EndPlaySessionAsync(EndPlaySessionParams endPlaySessionParams);

        Task<StartSessionResult> StartSessionAsync(StartSessionParams startSessionParams);

        /// <summary>
        /// Ending returns a plain string, while starting returns a StartSessionResult.
        /// </summary>
        Task<string> EndSessionAsync(EndSessionParams endSessionParams);

        Task DeleteSessionAsync(DeleteSessionParams sessionDeleteModel);

        Task<GetUserSessionsResult> GetUserSessionsAsync(Guid authorizationToken);

        Task<GetSessionCountResult> GetSessionCountAsync(GetSessionCountParams getSessionCountParams);

        /// <summary>
        /// The Pro members take the token plus an optional CancellationToken, unlike the
        /// params-object calls above.
        /// </summary>
        Task<Guid> CreateProSessionAsync(Guid authorizationToken, Models.Sessions.Pro.CreateSessionRequest request, System.Threading.CancellationToken cancellationToken = default);

        Task<Guid> CreateProShotAsync(Guid authorizationToken, Models.Sessions.Pro.CreateShotRequest request, System.Threading.CancellationToken cancellationToken = default);

        Task<Models.Sessions.Pro.PerformanceSessionModel> GetProSessionAsync(Guid authorizationToken, Guid sessionGuid, System.Threading.CancellationToken cancellationToken = default);

        Task<Models.Sessions.Pro.PerformanceShotModel> GetProShotAsync(Guid authorizationToken, Guid shotGuid, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// pageIndex starts at 0 and pageSize defaults to 25; a null appGuid leaves app filtering
        /// to the implementation.
        /// </summary>
        Task<Models.Sessions.Pro.ListSessionsResponse> ListProSessionsAsync(Guid authorizationToken, int pageIndex = 0, int pageSize = 25, Guid? appGuid = null, System.Threading.CancellationToken cancellationToken = default);
    }
}

using ClubRecommendationAlgorithm.Models;
using SytaTra.Models.ClubRecommendation;
using ClubModel = SytaTra.Models.ClubRecommendation.ClubModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// RecommendationService's public surface.
    /// </summary>
    public interface IRecommendationService
    {
        /// <summary>
        /// Units follow the parameter names: head speed in metres per second, angle of attack in
        /// degrees.
        /// </summary>
        Task<IEnumerable<OptimalModel>> GetOptimalsAsync(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg, CancellationToken cancellationToken = default);

        /// <summary>
        /// Fetches one page; limit defaults to 10, and a null offset leaves the starting point to
        /// the implementation.
        /// </summary>
        Task<IEnumerable<SessionModel>> ListSessionsAsync(Guid authorizationToken, int limit = 10, int? offset = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Yields sessions as the caller enumerates them; the cancellation token stops the whole
        /// enumeration.
        /// </summary>
        IAsyncEnumerable<SessionModel> ListSessionsAutoPagingAsync(Guid authorizationToken, CancellationToken cancellationToken = default);

        Task<Guid> CreateSessionAsync(Guid authorizationToken, CancellationToken cancellationToken = default);

        Task<SessionModel> GetSessionAsync(Guid authorizationToken, Guid sessionGuid, CancellationToken cancellationToken = default);

        Task<ClubRecommendationResponse> CreateClubRecommendationAsync(Guid authorizationToken, Guid sessionGuid, GamerInput gamerInput, CancellationToken cancellationToken = default);

        Task<IEnumerable<ClubModel>> SearchClubsAsync(Guid authorizationToken, SearchClubsRequest request, CancellationToken cancellationToken = default);

        Task<PublicationResponse> GetLatestPublicationAsync(Guid authorizationToken, CancellationToken cancellationToken = default);

        Task<IEnumerable<ClubBrandModel>> GetClubBrandsAsync(Guid authorizationToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// clubrandName stays spelled as it is; renaming it breaks callers that pass it by name.
        /// </summary>
        Task<IEnumerable<ClubBrandImageModel>> GetClubBrandImagesAsync(Guid authorizationToken, string clubrandName, CancellationToken cancellationToken = default);

        Task<IEnumerable<ClubImageModel>> GetClubImagesAsync(Guid authorizationToken, string clubReferenceId, CancellationToken cancellationToken = default);
    }
}

using ClubRecommendationAlgorithm.Models;
using SytaTra.Clients;
using SytaTra.Models.ClubRecommendation;
using ClubModel = SytaTra.Models.ClubRecommendation.ClubModel;
using SytaTra.Services.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    /// <summary>
    /// Contains all methods that interact with the Golf Sim Club Recommendation API.
    /// </summary>
    public class RecommendationService : BaseService, IRecommendationService
    {
        private const int DefaultPageLimit = 10;

        private static readonly string SessionRoute = "api/recommendation/session";
        private static readonly string OptimalRoute = "api/recommendation/optimal";
        private static readonly string ClubsRoute = "api/recommendation/clubs";
        private static readonly string PublicationRoute = "api/recommendation/publication";

        private static readonly string PribevioAuthorizationTokenHeaderKey = "PRIBEVIO-Authorization-Token";
        private static readonly string ContentTypeApplicationJson = "application/json";
        private readonly SelmeDex _selmeDex;

        /// <summary>
        /// Recommendation service constructor
        /// </summary>
        /// <param name="selmeDex"></param>
        public RecommendationService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        /// <summary>
        /// Gets an array of optimals given a head speed (meters/sec) and an angle of attack (in degrees)
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="headSpeedMs">Head speed in meters/sec</param>
        /// <param name="angleOfAttackDeg">Angle of attack in degrees</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>An array of optimals</returns>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<IEnumerable<OptimalModel>> GetOptimalsAsync(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg, CancellationToken cancellationToken = default)
        {
            // The numbers are formatted with the invariant culture so the decimal separator is
            // always '.'. A culture that writes 1,5 would otherwise send a different query string.
            var response = await SendAsync<GetOptimalsResponse>(authorizationToken, HttpMethod.Get, $"{OptimalRoute}?headSpeedMs={headSpeedMs.ToString(CultureInfo.InvariantCulture)}&angleOfAttackDeg={angleOfAttackDeg.ToString(CultureInfo.InvariantCulture)}", cancellationToken).ConfigureAwait(false);
            // A null response or a null Optimals list gives an empty sequence, so callers never
            // receive null from this method.
            return response?.Optimals?.ToList() ?? Enumerable.Empty<OptimalModel>();
        }

        /// <summary>
        /// Gets a list of sessions for a particular user.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="limit">The page size. Default is 10.</param>
        /// <param name="offset">The page offset.</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <seealso cref="ListSessionsAutoPagingAsync"/>
        /// <returns>A list of session identifiers.</returns>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<IEnumerable<SessionModel>> ListSessionsAsync(Guid authorizationToken, int limit = DefaultPageLimit, int? offset = null, CancellationToken cancellationToken = default)
        {
            // A null offset is sent as 0, so omitting it asks for the first page.
            var response = await SendAsync<ListSessionsResponse>(authorizationToken, HttpMethod.Get, $"{SessionRoute}?limit={limit}&offset={offset ?? 0}", cancellationToken).ConfigureAwait(false);
            return response?.Sessions?.ToList() ?? Enumerable.Empty<SessionModel>();
        }

        /// <summary>
        /// An enumerable collection of all session identifiers, of a particular authenticated user, available in the FSX platform that will make multiple API calls until all session IDs are retrieved.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <seealso cref="ListSessionsAsync"/>
        /// <returns>An enumerable collection of session identifers</returns>
        public async IAsyncEnumerable<SessionModel> ListSessionsAutoPagingAsync(Guid authorizationToken, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // Paging stops only when a page comes back with fewer than DefaultPageLimit items.
            // With 25 sessions the calls use offsets 0, 10 and 20 and return 10, 10 and 5 items.
            // With exactly 20 sessions a third call at offset 20 returns an empty page, which ends
            // the loop.
            var offset = 0;

            while (true)
            {
                var sessions = await ListSessionsAsync(authorizationToken, limit: DefaultPageLimit, offset: offset, cancellationToken).ConfigureAwait(false);

                // The offset moves on by the number of items actually returned, not by the limit
                // asked for. Each page therefore starts where the previous one ended.
                offset += sessions.Count();

                var count = sessions.Count();

                foreach (var session in sessions)
                {
                    yield return session;
                }

                // A page shorter than the limit is taken as the last page. If the server returned
                // fewer items than requested on a middle page, the loop would stop early and later
                // sessions would not be yielded.
                if (count < DefaultPageLimit)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Creates a new session on the server, returning the session GUID if successful.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>The created session guid, or Guid.Empty if unsuccessful.</returns>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<Guid> CreateSessionAsync(Guid authorizationToken, CancellationToken cancellationToken = default)
        {
            var response = await SendAsync<CreateSessionResponse>(authorizationToken, HttpMethod.Post, $"{SessionRoute}", cancellationToken).ConfigureAwait(false);
            // Guid.Empty is returned when the response body or its SessionGuid is null.
            // Non-success status codes throw HttpRequestException before this point and never
            // reach this line.
            return response?.SessionGuid ?? Guid.Empty;
        }

        /// <summary>
        /// Gets information on a session, given a session GUID.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="sessionGuid">A unique session GUID, previously returned as part of instantiating a new session.</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>A session model, if available, otherwise null.</returns>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<SessionModel> GetSessionAsync(Guid authorizationToken, Guid sessionGuid, CancellationToken cancellationToken = default)
        {
            // If the body deserializes to null, null is passed straight to the caller.
            return await SendAsync<SessionModel>(authorizationToken, HttpMethod.Get, $"{SessionRoute}/{sessionGuid}", cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Creates and analyzes a club recommendation for a specific session.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="sessionGuid">A unique session GUID, previously returned as part of instantiating a new session.</param>
        /// <param name="gamerInput">The gamer input used by the algorithm to suggest appropriate clubs for a gamer's persona.</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>A club recommendation.</returns>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<ClubRecommendationResponse> CreateClubRecommendationAsync(Guid authorizationToken, Guid sessionGuid, GamerInput gamerInput, CancellationToken cancellationToken = default)
        {
            // The null check runs before any request is built, so no call is made without gamer
            // input.
            if (gamerInput == null)
                throw new ArgumentNullException(nameof(gamerInput));

            // The gamer input is serialized as the JSON body of the POST to the session's clubs
            // route.
            return await SendAsync<ClubRecommendationResponse>(authorizationToken, HttpMethod.Post, $"{SessionRoute}/{sessionGuid}/clubs", gamerInput, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves a large amount of simulator clubs based on search arguments passed in the body of a request object.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="request">A request object that contains properties of possible search arguments. Note that at least one search argument is required and must have a value.</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>A large amount of simulator clubs that match search criteria.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<IEnumerable<ClubModel>> SearchClubsAsync(Guid authorizationToken, SearchClubsRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var routeBuilder = new StringBuilder(ClubsRoute);

            var hasAtLeastOneSearchArg = false;
            // Every public instance property of the request's runtime type that has a non-null
            // value becomes a query parameter. The order of the parameters follows the order
            // reflection returns the properties in.
            foreach (var property in request.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = property.GetValue(request);

                // Null properties are left out of the query. Non-nullable value types are never
                // null, so they are always appended, default values included.
                if (value == null)
                    continue;

                // The first parameter included is preceded by '?' and every later one by '&'. For
                // example, two set properties A=1 and B=2 give "api/recommendation/clubs?A=1&B=2".
                if (!hasAtLeastOneSearchArg)
                {
                    routeBuilder.Append('?');
                    hasAtLeastOneSearchArg = true;
                }
                else
                {
                    routeBuilder.Append('&');
                }

                // The value is written with the invariant culture and escaped, so reserved
                // characters such as '&' or spaces inside a value do not split the query string.
                routeBuilder.Append($"{property.Name}={Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty)}");
            }

            // This check runs after the loop, so it fails only when every public property of the
            // request is null.
            if (!hasAtLeastOneSearchArg)
                throw new ArgumentException("SearchClubsAsync requires at least one search argument to be specified in the request parameter.");

            var response = await SendAsync<SearchClubsResponse>(authorizationToken, HttpMethod.Get, routeBuilder.ToString(), cancellationToken);
            // A null response or a null Clubs value gives an empty sequence.
            return response?.Clubs ?? Enumerable.Empty<ClubModel>();
        }

        /// <summary>
        /// Gets the latest publication.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>The latest publication.</returns>
        /// <exception cref="HttpRequestException"></exception>
        public async Task<PublicationResponse> GetLatestPublicationAsync(Guid authorizationToken, CancellationToken cancellationToken = default)
        {
            return await SendAsync<PublicationResponse>(authorizationToken, HttpMethod.Get, PublicationRoute, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets a list of available club brands.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>A list of club brands.</returns>
        public async Task<IEnumerable<ClubBrandModel>> GetClubBrandsAsync(Guid authorizationToken, CancellationToken cancellationToken = default)
        {
            var brands = await SendAsync<IEnumerable<ClubBrandModel>>(authorizationToken, HttpMethod.Get, ClubsRoute + "/brands", cancellationToken).ConfigureAwait(false);
            return brands ?? Enumerable.Empty<ClubBrandModel>();
        }

        /// <summary>
        /// Gets a list of available club brand images.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="clubrandName">The name of the club brand whose images you are attempting to retrieve.</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>A list of club brand images.</returns>
        public async Task<IEnumerable<ClubBrandImageModel>> GetClubBrandImagesAsync(Guid authorizationToken, string clubrandName, CancellationToken cancellationToken = default)
        {
            // Empty or whitespace-only names are rejected with the same exception as null.
            // Otherwise the route would contain an empty path segment.
            if (string.IsNullOrWhiteSpace(clubrandName))
                throw new ArgumentNullException(nameof(clubrandName));

            // The brand name is inserted into the path as it is given.
            var images = await SendAsync<IEnumerable<ClubBrandImageModel>>(authorizationToken, HttpMethod.Get, $"{ClubsRoute}/brands/{clubrandName}/images", cancellationToken).ConfigureAwait(false);
            return images ?? Enumerable.Empty<ClubBrandImageModel>();
        }

        /// <summary>
        /// Gets a list of available club images.
        /// </summary>
        /// <param name="authorizationToken">FSX[Live] user authorization token (from Identity management API call).</param>
        /// <param name="clubReferenceId">The reference id of the club to return images for.</param>
        /// <param name="cancellationToken">A cancellation token can be used to asynchronously cancel a task before it is complete.</param>
        /// <returns>A list of club images.</returns>
        public async Task<IEnumerable<ClubImageModel>> GetClubImagesAsync(Guid authorizationToken, string clubReferenceId, CancellationToken cancellationToken = default)
        {
            // Empty or whitespace-only ids are rejected with the same exception as null, before
            // the id is placed into the path.
            if (string.IsNullOrWhiteSpace(clubReferenceId))
                throw new ArgumentNullException(nameof(clubReferenceId));

            var images = await SendAsync<IEnumerable<ClubImageModel>>(authorizationToken, HttpMethod.Get, $"{ClubsRoute}/{clubReferenceId}/images", cancellationToken).ConfigureAwait(false);
            return images ?? Enumerable.Empty<ClubImageModel>();
        }

        /// <summary>
        /// This overload returns the success status as a bool instead of throwing on a failed
        /// status code. It serializes the body as UTF-8 JSON.
        /// </summary>
        private async Task<bool> SendAsync(Guid authorizationToken, HttpMethod httpMethod, string route, object body, CancellationToken cancellationToken)
        {
            // The route is relative, so the client's base address decides which host receives the
            // request.
            using var request = new HttpRequestMessage(httpMethod, route);

            // Every request carries the user's access token in a custom header, not in the
            // standard Authorization header.
            request.Headers.Add(PribevioAuthorizationTokenHeaderKey, authorizationToken.ToString());
            // The content is disposed together with the request when the method returns.
            using var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, ContentTypeApplicationJson);
            request.Content = content;

            using var response = await _selmeDex.CoreApiClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode;
        }

        private async Task<T> SendAsync<T>(Guid authorizationToken, HttpMethod httpMethod, string route, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(httpMethod, route);

            request.Headers.Add(PribevioAuthorizationTokenHeaderKey, authorizationToken.ToString());

            using var response = await _selmeDex.CoreApiClient.SendAsync(request, cancellationToken).ConfigureAwait(false);

            // Non-success status codes throw HttpRequestException here. Deserialization is reached
            // only for successful responses.
            response.EnsureSuccessStatusCode();

            var jsonBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // An empty or "null" body deserializes to the default of T, which for reference types
            // is null. Callers above replace that null with an empty sequence where they return
            // collections.
            return JsonConvert.DeserializeObject<T>(jsonBody);
        }

        /// <summary>
        /// This overload is the same as the one above except that it sends the body serialized as
        /// UTF-8 JSON. Both share the header, the status check and the deserialization steps.
        /// </summary>
        private async Task<T> SendAsync<T>(Guid authorizationToken, HttpMethod httpMethod, string route, object body, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(httpMethod, route);

            request.Headers.Add(PribevioAuthorizationTokenHeaderKey, authorizationToken.ToString());
            using var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, ContentTypeApplicationJson);
            request.Content = content;

            using var response = await _selmeDex.CoreApiClient.SendAsync(request, cancellationToken).ConfigureAwait(false);

            // A failed status code throws before the body is read, so a server error reaches the
            // caller as an exception rather than as a null result.
            response.EnsureSuccessStatusCode();

            var jsonBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            return JsonConvert.DeserializeObject<T>(jsonBody);
        }
    }
}

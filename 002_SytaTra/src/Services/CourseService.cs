/*
 * Wraps the course and licensing HTTP endpoints of the two API clients held by SelmeDex. The
 * license query goes to CoreApiClient. It first performs a key exchange through ICryptoService,
 * sends the returned request id as a header and decrypts the reply with that same id. A failed
 * reply comes back as a GenericResponseModel carrying the status instead of being decrypted. The
 * course list, activation, deactivation and code redemption calls go to ClassicApiClient: each
 * rebuilds that client's request headers, posts, and hands the response to
 * ValidateServerResponseAsync from BaseService.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using SytaTra.Clients;
using SytaTra.Models;
using SytaTra.Models.Course;
using SytaTra.Models.Licensing;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;

namespace SytaTra.Services
{
    public class CourseService : BaseService, ICourseService
    {
        /// <summary>
        /// Routes are relative: the license route is resolved against CoreApiClient.BaseAddress and
        /// the rest are posted through ClassicApiClient. The activate and deactivate routes end in
        /// a query key so the course Guid can be appended directly.
        /// </summary>
        private const string _courseGetRoute = "/api/course/get";
        private const string _courseActivateRoute = "/api/course/activate?CourseGuid=";
        private const string _courseDeactivateRoute = "/api/course/deactivate?CourseGuid=";
        private const string _courseActivationByCodeRoute = "/api/licensing/redeem";
        private const string _courseLicensesRoute = "/api/course/licenses";
        private readonly SelmeDex _selmeDex;
        private readonly ICryptoService _cryptoService;

        public CourseService(SelmeDex selmeDex, ICryptoService cryptoService)
        {
            _selmeDex = selmeDex;
            _cryptoService = cryptoService;
        }

        public async Task<GenericResponseModel<List<CourseLicensesResponse>>> GetCourseLicenses(CourseLicensesParams courseLicensesParams)
        {
            // The key exchange must run before the request is built. The Guid it returns is sent
            // as the RequestId header and is the same key later passed to DecryptJsonToObject, so
            // it has to be kept for the whole request.
            var requestGuid = await _cryptoService.KeyExchange(courseLicensesParams.AuthorizationToken).ConfigureAwait(false);


            using (var httpRequestMessage = new HttpRequestMessage())
            {
                httpRequestMessage.Headers.Add("PRIBEVIO-Authorization-Token", courseLicensesParams.AuthorizationToken.ToString());
                httpRequestMessage.Headers.Add("FS-Tracking", courseLicensesParams.TrackingId);
                httpRequestMessage.Headers.Add("RequestId", requestGuid.ToString());

                var queryParameters = new NameValueCollection();

                // isCurrentMachine is added only when it is true, so false and null both leave it
                // out. When present, its value is the bool text True.
                if (courseLicensesParams.IsCurrentMachine != null && courseLicensesParams.IsCurrentMachine.Value)
                {
                    queryParameters.Add("isCurrentMachine", courseLicensesParams.IsCurrentMachine.ToString());
                }
                if (courseLicensesParams.CourseLicenseGuid != null)
                {
                    queryParameters.Add("CourseLicenseGuid", courseLicensesParams.CourseLicenseGuid.Value.ToString());
                }
                if (courseLicensesParams.CourseGuid != null)
                {
                    queryParameters.Add("CourseGuid", courseLicensesParams.CourseGuid.Value.ToString());
                }
                if (courseLicensesParams.LicenseStatus != null)
                {
                    queryParameters.Add("LicenseStatus", courseLicensesParams.LicenseStatus.Value.ToString());
                }
                if (courseLicensesParams.LicenseType != null)
                {
                    queryParameters.Add("LicenseType", courseLicensesParams.LicenseType.Value.ToString());
                }

                // Keys are written as they are and only values are URL-encoded. With only
                // CourseGuid set, for example, the url becomes /api/course/licenses?CourseGuid=
                // followed by the Guid in its hyphenated form. With nothing set, the bare route is
                // used.
                var url = queryParameters.Count > 0 ? 
                  _courseLicensesRoute + "?" + string.Join("&", queryParameters.AllKeys.Select(a => a + "=" + HttpUtility.UrlEncode(queryParameters[a]))) 
                  : _courseLicensesRoute;
                // Because the route starts with a slash, it replaces any path on BaseAddress
                // rather than being appended to it.
                httpRequestMessage.RequestUri = new Uri(_selmeDex.CoreApiClient.BaseAddress, url);

                using (var response = await _selmeDex.CoreApiClient.SendAsync(httpRequestMessage).ConfigureAwait(false))
                {
                    // The body is read before the status check because both the error path and the
                    // decryption path need it.
                    var textResult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        var errorResult = new GenericResponseModel<List<CourseLicensesResponse>>
                        {
                            ReasonPhrase = response.ReasonPhrase,
                            StatusCode = response.StatusCode.ToString()
                        };

                        try
                        {
                            // If the error body is not valid ErrorCode JSON, ErrorCode stays unset
                            // and only the status and reason come back. Data is never filled on
                            // this path.
                            errorResult.ErrorCode = JsonConvert.DeserializeObject<ErrorCode>(textResult);
                        }
                        catch (Exception)
                        {
                            //Ignore the exception, could not convert the serialized string
                        }

                        return errorResult;
                    }

                    // Only a successful reply is decrypted, using the requestGuid obtained from
                    // the key exchange for this request.
                    var decryptedResult = await _cryptoService.DecryptJsonToObject<List<CourseLicensesResponse>>(requestGuid, textResult).ConfigureAwait(false);

                    // StatusCode holds the enum name, such as OK for a 200 reply, not the number.
                    var result = new GenericResponseModel<List<CourseLicensesResponse>>
                    {
                        Data = decryptedResult,
                        ReasonPhrase = response.ReasonPhrase,
                        StatusCode = response.StatusCode.ToString()
                    };
                    return result;
                }
            }
        }

        public async Task<List<CourseResult>> GetCoursesAsync(string fsTracking)
        {
            // Delegates with an empty license type, so the posted body is {"LicenseType":""}.
            return await GetCoursesAsync(fsTracking, string.Empty).ConfigureAwait(false);
        }

        public async Task<List<CourseResult>> GetCoursesAsync(string fsTracking, string licenseType)
        {
            // These headers are applied to the ClassicApiClient instance itself rather than to a
            // single message, so they are rebuilt before each post. The same chain opens every
            // classic call in this class.
            _selmeDex.ClassicApiClient.ResetRequestHeaders()
                                            .AddJsonRequestHeader()
                                            .AddFsTrackingRequestHeader(fsTracking);

            var data = new
            {
                LicenseType = licenseType
            };
            using (var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_courseGetRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<List<CourseResult>>(response).ConfigureAwait(false);
            }
        }

        public async Task ActivateCourseAsync(string fsTracking, Guid courseGuid)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders()
                                            .AddJsonRequestHeader()
                                            .AddFsTrackingRequestHeader(fsTracking);

            // The Guid is appended in its default hyphenated form, and null content sends the post
            // with no body. Handling of the reply is left to ValidateServerResponseAsync.
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_courseActivateRoute + courseGuid, null).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        public async Task DeactivateCourseAsync(string fsTracking, Guid courseGuid)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders()
                                            .AddJsonRequestHeader()
                                            .AddFsTrackingRequestHeader(fsTracking);

            // Mirrors activation on the deactivate route, with the same header rebuild and no
            // body.
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_courseDeactivateRoute + courseGuid, null).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        public async Task RedeemCourseUsingCodeAsync(RedeemCourseParam courseActivationParam)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders()
                                            .AddJsonRequestHeader()
                                            .AddFsTrackingRequestHeader(courseActivationParam.FSTracking);

            // The whole parameter object is serialized as the body, so its FSTracking value
            // travels both there and in the tracking header.
            using (var content = new StringContent(JsonConvert.SerializeObject(courseActivationParam), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_courseActivationByCodeRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }
    }
}

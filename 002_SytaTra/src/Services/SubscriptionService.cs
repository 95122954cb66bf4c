/*
 * Turns subscription parameter objects into HTTP requests on the ClassicApiClient held by a
 * SelmeDex instance, and turns the JSON replies into result models. Each method first resets the
 * client's request headers and adds the JSON header, because all three calls reuse one client.
 * Only GetSubscriptionType adds an authorization header and sends a GET with the device id in its
 * query; the other two POST their parameters serialized with Newtonsoft. Every response passes
 * through ValidateServerResponseAsync before its body is deserialized.
 */
using SytaTra.Clients;
using SytaTra.Models.Subscription;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    public class SubscriptionService : BaseService, ISubscriptionService
    {
        #region Member Variables

        private readonly SelmeDex _selmeDex;

        private const string _subscriptionRoute = "api/device/subscription/nonsecure";
        private const string _subscriptionSecureRoute = "/api/device/subscription/secure";
        private const string _subscriptionCoursesRoute = "api/device/subscription/courses";

        #endregion

        #region Public & Overriden Methods

        public SubscriptionService(SelmeDex selmeDex) 
        {
            _selmeDex = selmeDex;
        }

        public async Task<GetSubscriptionTypeResult> GetSubscriptionType(GetSubscriptionTypeParams getSubscriptionTypeParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(getSubscriptionTypeParams.AuthorizationToken);

            UriBuilder builder = new UriBuilder(_selmeDex.ClassicApiClient.BaseAddress?.ToString() + _subscriptionRoute);
            // Setting Query replaces any query already on the base address, and the Guid prints in
            // its default hyphenated form.
            builder.Query = "deviceId=" + getSubscriptionTypeParams.DeviceId.ToString();

            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                // Validation and deserialization are awaited inside the using block, so the
                // response is disposed only after the result has been built from its body.
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<GetSubscriptionTypeResult>(response).ConfigureAwait(false);
            }
        }

        public async Task<GetSubscriptionDataResult> GetSubscriptionDataSecure(GetSubscriptionDataParams getSubscriptionDataParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();

            using (HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(getSubscriptionDataParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_subscriptionSecureRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<GetSubscriptionDataResult>(response).ConfigureAwait(false);
            }
        }

        public async Task<SubscriptionCoursesResult> GetSubscriptionCourses(CourseSubscriptionParams deviceSuscriptionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();

            using (HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(deviceSuscriptionParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_subscriptionCoursesRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                // The body is read as a string and deserialized with Newtonsoft directly, rather
                // than through DeserializeData as in the other two methods.
                var message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return Newtonsoft.Json.JsonConvert.DeserializeObject<SubscriptionCoursesResult>(message);
            }
        }

        #endregion
    }
}

/*
 * Builds a REST client for one backend environment and hands out the endpoint groups that share
 * it. Each factory creates an instance and sets the base address from the BACKEND_CLOUD_URL
 * environment variable when it is set, or from the environment's constant otherwise. It also wires
 * an error handler that reports a player needing re-authentication to authenticationCenter. All
 * endpoint objects use the same RestClient, so they share its base address.
 */
using RestSharp;
using System;
using SelmeDex.Apis;
using SelmeDex.Models;
using System.Net.Http;
using SelmeDex.Apis.SkillsChallenge;
using SelmeDex.Apis.Zenlanix;

namespace SelmeDex
{
    public class ZenlanixApi<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Created per instance with no base address. Only the factory methods set the base address
        /// and the error handler, so an instance constructed directly has neither.
        /// </summary>
        RestClient client = new RestClient();
        public ZenlanixAPIErrorHandler errorHandler;
        public Notification.AuthenticationCenter authenticationCenter = new Notification.AuthenticationCenter();

        const string TEST_BASE_URL = "https://api-test.example//";
        const string DEV_BASE_URL = "https://api-dev.example/";
        const string STAGING_BASE_URL = "https://api-staging.example/";
        const string PRODUCTION_BASE_URL = "https://api.example/";


        public static ZenlanixApi<TSessionModel, TShotModel> Test()
        {
            var api = new ZenlanixApi<TSessionModel, TShotModel>();
            // new Uri requires an absolute address, so an environment value without a scheme
            // throws here. Dev and Staging use UriBuilder instead, which accepts such a value and
            // adds a default scheme.
            api.client.BaseUrl = new Uri(Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL") ?? TEST_BASE_URL);
			// The lambda captures api, so each instance notifies its own authenticationCenter.
			api.errorHandler = new ZenlanixAPIErrorHandler((playerId) => {						//these methods notify authentication center
				api.authenticationCenter.NotifyPlayerNeedsAuth(playerId);
			});

            return api;
        }

        public static ZenlanixApi<TSessionModel, TShotModel> Dev()
        {
            var api = new ZenlanixApi<TSessionModel, TShotModel>();
            api.client.BaseUrl = new UriBuilder(Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL") ?? DEV_BASE_URL).Uri;
			api.errorHandler = new ZenlanixAPIErrorHandler((playerId) => {						//these methods notify authentication center
				api.authenticationCenter.NotifyPlayerNeedsAuth(playerId);
			});

            return api;
        }

        public static ZenlanixApi<TSessionModel, TShotModel> Staging()
        {
            var api = new ZenlanixApi<TSessionModel, TShotModel>();
            api.client.BaseUrl = new UriBuilder(Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL") ?? STAGING_BASE_URL).Uri;
			api.errorHandler = new ZenlanixAPIErrorHandler((playerId) => {						//these methods notify authentication center
				api.authenticationCenter.NotifyPlayerNeedsAuth(playerId);
			});


			return api;
        }

        public static ZenlanixApi<TSessionModel, TShotModel> Production()
        {
            var api = new ZenlanixApi<TSessionModel, TShotModel>();
            api.client.BaseUrl = new Uri(Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL") ?? PRODUCTION_BASE_URL);
			api.errorHandler = new ZenlanixAPIErrorHandler((playerId) => {						//these methods notify authentication center
				api.authenticationCenter.NotifyPlayerNeedsAuth(playerId);
			});


			return api;
        }

        /// <summary>
        /// Only the sessions endpoints are given errorHandler.
        /// </summary>
        public SessionsWithAuthCenter<TSessionModel, TShotModel> SessionsApi()
        {
            return new SessionsWithAuthCenter<TSessionModel, TShotModel>(client, errorHandler);
        }

        public PlayersApi<TSessionModel, TShotModel> PlayersApi()
        {
            return new PlayersApi<TSessionModel, TShotModel>(client);
        }

        /// <summary>
        /// ShotsApi and SkillsChallengeApi are internal, so they are available only within this
        /// assembly.
        /// </summary>
        internal ShotsApi<TSessionModel, TShotModel> ShotsApi()
        {
            return new ShotsApi<TSessionModel, TShotModel>(client);
        }

        internal SkillsChallengeApi<TSessionModel, TShotModel> SkillsChallengeApi()
        {
            return new SkillsChallengeApi<TSessionModel, TShotModel>(client);
        }
    }
}

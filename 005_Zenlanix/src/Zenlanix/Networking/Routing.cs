/*
 * Keeps the server host and route strings for HTTP requests as static readonly fields. Route
 * values are built by joining a base route with an endpoint name, and baseUrl is resolved once, in
 * the static constructor.
 */
using System;
using SytaTra;

namespace Zenlanix.Networking
{
    //This script stocks all the server URLs for the new HTTP Client.
    public static class Routing
    {
        /// <summary>
        /// Appended after a colon to the production host when no environment override is set.
        /// </summary>
        public static readonly string serverPortFSXLive = "443";
        public static readonly string serverFSXLiveDeveloperEnvironment = "https://liveapi-dev.example";
        public static readonly string serverFSXLiveTestEnvironment = "https://liveapi-test.example";
        public static readonly string serverFSXLiveStagingEnvironment = "https://liveapi-staging.example";
        public static readonly string serverFSXLiveProductionEnvironment = "https://liveapi.example";

        /// <summary>
        /// No initializer sets this; only the static constructor does, so it cannot change after
        /// the type is first used.
        /// </summary>
        public static readonly string baseUrl;
        public static readonly string accountBaseRoute = "/api/account/";
        public static readonly string sessionBaseRoute = "/api/session/";
        public static readonly string deviceBaseRoute = "/api/device/";
        public static readonly string shotBaseRoute = "/api/shot/";
        /// <summary>
        /// Joined at type initialization; for example, "/api/account/" plus "getuserinfo" gives
        /// "/api/account/getuserinfo", a path without a host.
        /// </summary>
        public static readonly string getUserInfo = accountBaseRoute  +  "getuserinfo";
        public static readonly string register = accountBaseRoute + "register";
        public static readonly string updateUser = accountBaseRoute + "updateUser";
        public static readonly string subscription = deviceBaseRoute + "subscription/nonsecure";
        public static readonly string activations = baseUrl + "/api/licensing/activations";
        public static readonly string deactivate = baseUrl + "/api/licensing/deactivate/token";

        static Routing()
        {
            // The environment is always production, so baseUrl is the production host plus ":443"; BACKEND_CLOUD_URL, when set, replaces it.
            baseUrl = Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL")?.TrimEnd('/') ?? GetServerEndpoint() + ":" + serverPortFSXLive;
        }

        /// <summary>
        /// Returns Production unconditionally, matching the host that GetServerEndpoint picks.
        /// </summary>
        public static FSXLiveEnvironment GetEnvironment()
        {
            return FSXLiveEnvironment.Production;
        }

        public static string GetServerEndpoint()
        {
            return serverFSXLiveProductionEnvironment;
        }
    }
}

/*
 * Looks at a REST response body for one of six fixed authentication-failure strings. When one
 * matches, it reports the affected player through the callback passed to the constructor.
 */
using System;
using RestSharp;

namespace SelmeDex.Apis
{
    public class ZenlanixAPIErrorHandler
    {

        Action<int> OnAuthenticationNeeded;

        public ZenlanixAPIErrorHandler(Action<int> OnAuthenticationNeeded)
        {
            this.OnAuthenticationNeeded = OnAuthenticationNeeded;
        }

        /// <summary>
        /// Compares the whole body with ordinal, case-sensitive equality. A body that only contains
        /// one of these strings, for example inside JSON quotes, does not match.
        /// </summary>
        public void OnResponse(int playerId, IRestResponse response)
        {
            if (response.Content.Equals("AuthorizationTokenNotFound")
                    || response.Content.Equals("AuthorizationTokenUnknown")
                    || response.Content.Equals("AuthorizationTokenExpired")
                    || response.Content.Equals("AuthenticationTokenLoggedOut")
                    || response.Content.Equals("UserNotLoggedIn")
                    || response.Content.Equals("UserAlreadyLoggedOut")
            )
            {
                // The null-conditional call lets the handler be built with a null callback, in
                // which case matches are ignored.
                OnAuthenticationNeeded?.Invoke(playerId);
            }
        }
    }
}

/*
 * Shared response handling for service classes. One helper reads a body as JSON; the other turns
 * any non-200 reply into a specific exception, chosen from the error text the server returns.
 * Services call ValidateServerResponseAsync first and deserialize only after it returns. Error
 * text is matched in a fixed order: exact codes, then substring checks, then more exact codes,
 * then more substring checks. Where a body could fit several rules, the earliest rule wins.
 */
using SytaTra.Exceptions;
using SytaTra.Exceptions.Licensing;
using SytaTra.Helpers;
using SytaTra.Models.Course;
using SytaTra.Models.Errors;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    public class BaseService
    {
        protected async Task<T> DeserializeData<T>(HttpResponseMessage response)
        {
            // Unlike its callers, this await has no ConfigureAwait(false), so the continuation
            // resumes on the captured context if there is one.
            string jsonString = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        protected async Task ValidateServerResponseAsync(HttpResponseMessage response)
        {
            // Only 200 counts as success; 201, 204 or any other 2xx status is still mapped to an
            // exception.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Content holds the error text that every branch below matches against.
                ServerResponse serverResponse = await HttpHelper.ParseResponseMessageAsync(response);
                // These are exact, case-sensitive matches; a code with extra text around it falls
                // through to the default branch.
                switch (serverResponse.Content)
                {
                    case "AuthorizationTokenNotFound":
                    case "AuthorizationTokenUnknown":
                    case "AuthorizationTokenExpired":
                        {
                            throw new AuthorizationTokenException();
                        }
                    // The code matches both with and without a trailing space.
                    case "AuthenticationTokenNotFound":
                    case "AuthenticationTokenNotFound ":
                    case "AuthenticationTokenUnknown":
                    case "AuthenticationTokenExpired":
                    case "AuthenticationTokenLoggedOut":
                        {
                            // Unlike the authorization case, the matched code is passed on, so
                            // callers can tell which authentication failure occurred.
                            throw new AuthenticationTokenException(serverResponse.Content);
                        }
                    case "UserBlocked":
                        {
                            throw new UserBlockedException();
                        }
                    default:
                        // A substring test, so these codes are found even inside a longer body. It
                        // runs before the inner switch, so any text containing InvalidPassword
                        // becomes a LeagueException, while the exact code PasswordNotMatching
                        // becomes InvalidPasswordException.
                        if (serverResponse.Content.Contains("NoLeagueFound") || serverResponse.Content.Contains("AlreadyJoined")
                            || serverResponse.Content.Contains("InvalidPassword") || serverResponse.Content.Contains("NoMembershipFound"))
                        {
                            // Keeps the full body text as the exception message.
                            throw new LeagueException(serverResponse.Content);
                        }

                        switch (serverResponse.Content)
                        {
                            case "UserAccountWaitingActivation":
                                {
                                    throw new UserAccountWaitingActivationException();
                                }
                            case "UsernameAlreadyExists":
                                {
                                    throw new UsernameAlreadyExistsException();
                                }
                            case "BothUsernameAndEmailAlreadyExists":
                                {
                                    throw new BothUsernameAndEmailAlreadyExistsException();
                                }
                            case "EmailAlreadyExists":
                                {
                                    throw new EmailAlreadyExistsException();
                                }
                            case "InvalidInputParameter":
                            // Matches only with the trailing space; the bare
                            // MissingRequiredArguments text falls through to
                            // UnknownErrorException.
                            case "MissingRequiredArguments ":
                                {
                                    throw new InvalidInputParameterException();
                                }
                            case "UserNotLoggedIn":
                            case "UserAlreadyLoggedOut":
                                {
                                    throw new UserNotLoggedInException();
                                }
                            case "SessionValueNull":
                            case "SessionNotFound":
                            case "SessionAlreadyEnded":
                                {
                                    throw new SessionException();
                                }
                            case "PasswordNotMatching":
                                {
                                    throw new InvalidPasswordException();
                                }
                            case "UserNotFound":
                                {
                                    throw new UserNotFoundException();
                                }
                            case "AvatarNotFound":
                                {
                                    throw new AvatarNotFoundException();
                                }
                            case "BadImage":
                                {
                                    throw new InvalidImageDataException();
                                }
                            default:
                                // Checked before the course and license tests, so a body that
                                // names both NoSeasonFound and CourseIDUnknown yields
                                // NoSeasonFoundException.
                                if (serverResponse.Content.Contains("NoSeasonFound"))
                                {
                                    throw new NoSeasonFoundException();
                                }
                                else if (serverResponse.Content.Contains("CourseAlreadyActivated") || serverResponse.Content.Contains("LicenseUnavailable")
                                    || serverResponse.Content.Contains("TrackingValueNotFound") || serverResponse.Content.Contains("CourseAlreadyDeActivated")
                                    || serverResponse.Content.Contains("CourseIDUnknown"))
                                {
                                    // The body is parsed as JSON here and only its Message is
                                    // kept. A null result leaves the exception message null, and a
                                    // body that is not JSON makes Json.NET throw its own parse
                                    // error instead.
                                    CourseActivationExceptionResult exceptionResult = JsonConvert.DeserializeObject<CourseActivationExceptionResult>(serverResponse.Content);
                                    throw new CourseActivationException(exceptionResult?.Message);
                                }
                                else if (serverResponse.Content.Contains("UnableToRedeemActivationCode"))
                                {
                                    // Uses a fixed message, since this branch reads nothing from
                                    // the body.
                                    throw new CourseActivationException("UnableToRedeemActivationCode");
                                }
                                else if (serverResponse.Content.Contains("InvalidActivationCode"))
                                {
                                    throw new CourseActivationException("InvalidActivationCode");
                                }
                                else if (serverResponse.Content.Contains("LicenseNotFound") || serverResponse.Content.Contains("LicenseSoftwareTypeNotMatching")
                                    || serverResponse.Content.Contains("LicenseNotActivated") || serverResponse.Content.Contains("LicenseAlreadyRedeemed"))
                                {
                                    LicenseActivationExceptionResult licenseException = JsonConvert.DeserializeObject<LicenseActivationExceptionResult>(serverResponse.Content);
                                    // Passes the whole deserialized result to the exception, not
                                    // just a message.
                                    throw new LicenseException(licenseException);
                                }
                                else
                                {
                                    // Catch-all for any code not matched above, including an empty
                                    // Content string.
                                    throw new UnknownErrorException(serverResponse.ToString());
                                }
                        }
                }
            }
        }
    }
}

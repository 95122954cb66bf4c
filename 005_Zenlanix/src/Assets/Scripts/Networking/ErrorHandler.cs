/*
 * Turns an exception into a user-facing popup. HandleException queues its work on the Unity main
 * thread and closes the loading page. It then picks a header and a lookup key from the exception
 * type and passes the key through ProcessTheMessage, which maps known server codes and messages to
 * readable text. SetErrorMessage raises a CreatePageEvent for an InformationPopup with that title
 * and text. An optional callback runs last, after the popup request, and for connection failures
 * it takes the place of the popup.
 */
using SytaTra.Exceptions;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using System;
using System.Net.Http;
using Zenlanix.UiManagment.UiData;

namespace Assets.Scripts.Networking
{
    public static class ErrorHandler
    {
        /// <summary>
        /// LoginErrorHeader is used only for InvalidPasswordException and NoInternetErrorHeader
        /// only for connection failures; every other branch uses SimpleErrorHeader.
        /// </summary>
        private const string SimpleErrorHeader = "Error";
        private const string LoginErrorHeader = "Login Error";
        private const string NoInternetErrorHeader = "No Internet connection";
        private const string ShortPasswordMessage = "No Internet connection";

        /// <summary>
        /// Can be called from any thread, because nothing touches the UI until the queued action
        /// runs on the main thread. err must not be null: the type checks fall through to the last
        /// branch, which reads err.Message.
        /// </summary>
        public static void HandleException(Exception err, Action error = null)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                // This runs before any branch, so it happens for every exception, including
                // connection errors that show no popup.
                EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<CanvasLoadingPage>();

                // The branches are tested top to bottom and the first match wins, so if one listed
                // exception type derives from another, moving a branch changes which message
                // appears. Most branches pass a fixed key rather than err.Message, so the
                // exception's own text is not shown for these types.
                if (err is UserNotFoundException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("UserNotFound"));
                }
                else if (err is AuthorizationTokenException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("AuthorizationTokenNotFound"));
                }
                else if (err is UserBlockedException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("UserBlocked"));
                }
                else if (err is UserAccountWaitingActivationException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("UserAccountWaitingActivation"));
                }
                else if (err is UsernameAlreadyExistsException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("UsernameAlreadyExists"));
                }
                else if (err is InvalidInputParameterException)
                {
                    // nameof yields "InvalidInputParameterException", which ProcessTheMessage maps
                    // to "Invalid Input Parameter"; this key is separate from the
                    // "InvalidInputParameter" case.
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage(nameof(InvalidInputParameterException)));
                }
                else if (err is UserNotLoggedInException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("UserNotLoggedIn"));
                }
                else if (err is SessionException)
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage("SessionNotFound"));
                }
                else if (err is InvalidPasswordException)
                {
                    // Only this case uses the login header, giving title "Login Error" with the
                    // text "Incorrect password".
                    SetErrorMessage(LoginErrorHeader, ProcessTheMessage("PasswordNotMatching"));
                }
                else if (err is NoInternetConnectionException || err is HttpRequestException)
                {
                    // When the caller passes a callback, a NoInternetConnectionException or
                    // HttpRequestException shows no popup and only the callback below runs.
                    // Without a callback, the user sees "No Internet connection" with "Try again
                    // later".
                    if (error == null)
                        SetErrorMessage(NoInternetErrorHeader, ProcessTheMessage(nameof(NoInternetConnectionException)));
                }
                else if (err is UnknownErrorException)
                {
                    // Here and in the final branch the raw exception message is the lookup key. A
                    // known code such as "SessionAlreadyEnded" becomes "Session already ended",
                    // and any other text is shown as it is.
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage(err.Message));
                }
                else
                {
                    SetErrorMessage(SimpleErrorHeader, ProcessTheMessage(err.Message));
                }

                // Runs after the popup request in every branch, still on the main thread; a null
                // callback is skipped.
                error?.Invoke();
            });
        }

        /// <summary>
        /// Wraps the header and text in ErrorMessageUiData and asks the event system to open an
        /// InformationPopup page with that data.
        /// </summary>
        private static void SetErrorMessage(string header, string message)
        {
            var errorUiData = new ErrorMessageUiData
            {
                Title = header,
                Message = message,
            };
            EventManager.Instance.GetEvent<CreatePageEvent>().InvokeType<InformationPopup>(errorUiData);
        }

        /// <summary>
        /// Maps a server code or message to display text by exact, case-sensitive string match. Any
        /// input with no matching case, including an empty string, is returned unchanged, and null
        /// returns null.
        /// </summary>
        static string ProcessTheMessage(string message)
        {
            switch (message)
            {

                case "UsernameAlreadyExists":
                    {
                        return "Username already exists";
                    }
                case "BothUsernameAndEmailAlreadyExists":
                    {
                        return "Both username and email already exists";
                    }
                case "EmailAlreadyExists":
                    {
                        return "Email already exists";
                    }
                case "UnknownError":
                    {
                        return "Unknown error";
                    }
                case "UserNotFound":
                    {
                        return "User not found";
                    }
                case "UserBlocked":
                    {
                        return "User blocked";
                    }
                case "UserAccountWaitingActivation":
                    {
                        return "User account waiting activation";
                    }
                case "AuthenticationTokenNotFound":
                    {
                        return "Authentication token not found";
                    }
                case "AuthenticationTokenUnknown":
                    {
                        return "Authentication token unknown";
                    }
                case "AuthenticationTokenExpired":
                    {
                        return "Authentication token expired";
                    }
                case "AuthenticationTokenLoggedOut":
                    {
                        return "Authentication token logged out";
                    }
                case "InvalidFirstName":
                    {
                        return "Invalid first name";
                    }
                case "InvalidLastName":
                    {
                        return "Invalid last name";
                    }
                case "InvalidUsername":
                    {
                        return "Username not found";
                    }
                case "InvalidEmailAddress":
                    {
                        return "Invalid email address";
                    }
                case "InvalidPhoneNumber":
                    {
                        return "Invalid phone number";
                    }
                case "PhoneAlreadyExists":
                    {
                        return "Phone already exists";
                    }
                case "InvalidHandedness":
                    {
                        return "Invalid handedness";
                    }
                case "InvalidInputParameterException":
                    {
                        return "Invalid Input Parameter";
                    }
                case "AuthorizationTokenNotFound":
                    {
                        return "Authorization token not found";
                    }
                case "AuthorizationTokenUnknown":
                    {
                        return "Authorization token unknown";
                    }
                case "AuthorizationTokenExpired":
                    {
                        return "Authorization token expired";
                    }
                case "UserNotLoggedIn":
                    {
                        return "User not logged in";
                    }
                case "UserAlreadyLoggedOut":
                    {
                        return "User already logged out";
                    }
                case "SubTypeUnknown":
                    {
                        return "Sub type unknown";
                    }
                case "ApplicationIDUnknown":
                    {
                        return "Application ID unknown";
                    }
                case "SessionNotFound":
                    {
                        return "Session not found";
                    }
                case "SessionAlreadyEnded":
                    {
                        return "Session already ended";
                    }
                case "InvalidInputParameter":
                    {
                        return "Invalid input parameter";
                    }
                case "MissingRequiredArguments":
                    {
                        return "Missing required arguments";
                    }
                case "SessionValueNull":
                    {
                        return "Session value null";
                    }
                case "DeviceSerialNumberUnreadable":
                    {
                        return "Device serial number unreadable";
                    }
                case "DeviceTypeNotRecognized":
                    {
                        return "Device type not recognized";
                    }
                // Matches the code both bare and wrapped in literal double-quote characters, so
                // PasswordNotMatching with or without the quotes gives "Incorrect password".
                case "\"PasswordNotMatching\"":
                case "PasswordNotMatching":
                    {
                        return "Incorrect password";
                    }
                case "NoInternetConnectionException":
                    {
                        return "Try again later";
                    }
                // These are verbatim strings, so \r\n is four literal characters (backslash, r,
                // backslash, n), not a line break. A message matches only if it carries those
                // escaped sequences exactly, including the trailing one.
                case @"NotAcceptable - Password must be between 6 and 20 characters\r\n":
                    {
                        return @"Password must be between 6 and 20 characters";
                    }
                // Covers a username error and a password error arriving in one message and returns
                // them as one joined sentence.
                case @"NotAcceptable - Invalid username\r\nPassword must be between 6 and 20 characters\r\n":
                    {
                        return @"Username and password must be between 6 and 20 characters";
                    }
                case @"NotAcceptable - Invalid username\r\n":
                    {
                        return @"Username must be between 6 and 20 characters";
                    }
                // Unrecognised text passes through unchanged, so "Timeout" is shown as "Timeout".
                default:
                    return message;

            }
        }
    }
}

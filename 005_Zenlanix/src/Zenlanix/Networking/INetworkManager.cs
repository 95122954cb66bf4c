/*
 * Contract for the server communication the app relies on. It covers connectivity checks, log
 * upload, logged-in users kept by name, session upload and resend of stored sessions, and account,
 * session, shot, club and subscription requests. Most requests report through optional success and
 * error callbacks that default to null, so callers may leave either out. A few members return a
 * Task or a Unity coroutine IEnumerator instead.
 */
using SelmeDex;
using SytaTra;
using SytaTra.Models.Account;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Models.Shots;
using SytaTra.Models.Sessions;
using SytaTra.Models.Subscription;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Zenject;



namespace Zenlanix.Networking
{
    public interface INetworkManager
    {        
        Task CheckInternetConnectionAsync();
        Task SendLogFileAsync(string filePath, string deviceName, string deviceSerial);
        /// <summary>
        /// The logged-in user members all take a user name string; only Add also takes a token, and
        /// GetTokenOnLoggedInUser returns one as a string.
        /// </summary>
        void AddUserAsLoggedIn(string username, string authToken);
        bool CheckIsLoggedIn(string username);
        void SendSessionToServer(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session, bool isQuitAppAfterLoad, Action callback=null);
        void SendStoredSessionDataAsync();
        void RemoveUserAsLoggedIn(string name);
        string GetTokenOnLoggedInUser(string name);

        /// <summary>
        /// Unlike the void request methods below, Login gives its callbacks no defaults, so both
        /// must be passed; success receives two strings and error one.
        /// </summary>
        void Login(string login, string password, Action<string, string> success, Action<string> error);
        void GetPlayerInfo(string login, string authToken, Action<GetUserInfoResult, string> success=null, Action error=null);
        void Register(RegisterParams registerParams, Action success=null, Action error=null);
        void StartSession(StartSessionParams startSessionParams, Action<StartSessionResult> success=null, Action error=null);
        void EndSession(EndSessionParams endSessionParams, Action success=null, Action error=null);
        void UpdateUser(UpdateUserParams updateUserParams, Action success=null, Action error=null);
        /// <summary>
        /// Here the token is a Guid, whereas GetPlayerInfo takes it as a string.
        /// </summary>
        void GetUserSessions(Guid authToken, Action<GetUserSessionsResult> success=null, Action error=null);
        void ForgotPassword(ForgotPasswordParams forgotPasswordParams, Action<ForgotPasswordResult> success=null, Action error=null);
        void DeleteSession(DeleteSessionParams deleteSessionParams, Action success=null, Action error=null);
        void ShotPlay(ShotPlayParams shotPlayParams, Action<ShotPlayResult> success=null, Action error=null);
        void ClubData(ClubDataParams clubDataParams, Action success=null, Action error=null);
        void GetSubscriptionType(GetSubscriptionTypeParams getSubscriptionTypeParams, Action<GetSubscriptionTypeResult> success = null, Action error = null);
        void GetSubscriptionData(GetSubscriptionDataParams getSubscriptionDataParams, Action<GetSubscriptionDataResult> success=null, Action error=null);
        /// <summary>
        /// Task-based twin of GetSubscriptionData that returns the result instead of using
        /// callbacks.
        /// </summary>
        Task<GetSubscriptionDataResult> GetSubscriptionDataAsync(GetSubscriptionDataParams getSubscriptionDataParams);
        // Collect Optimal club recommendation by head speed and attack angle
        void GetOptimals(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg,
            Action<List<OptimalModel>> success = null,
            Action error = null);

        /// <summary>
        /// Success receives an IEnumerable of clubs, while the other club-recommendation calls hand
        /// back Lists.
        /// </summary>
        void SearchClub(Guid authorizationToken, SearchClubsRequest searchClubsRequest, Action<IEnumerable<ClubModel>> success = null,
            Action error = null);
        // collect  Performance Fitting data base
        // Response to launch a performance fitting session
        void StartPreformanceFittingSession(Guid authorizationToken,
            Action<Guid> success = null,
            Action error = null);


        // Response to Download latest generated data base
        void GetLatestPublication(Guid authorizationToken,
            Action<PublicationResponse> success = null,
            Action error = null);

        /// <summary>
        /// Returned as an IEnumerator, so it does nothing until iterated, usually through Unity's
        /// StartCoroutine; the result reaches the callback as a string.
        /// </summary>
        IEnumerator GetPerformanceFittingDatabaseRequest(string uri, Action<string> callback);
        // Response to collect brand logos in club recommendation
        void GetBrandLogoPath(Guid authorizationToken,
            Action<List<ClubBrandModel>> success = null,
            Action error = null);
        /// <summary>
        /// Also a coroutine; the result arrives as a byte array, and the error callback is
        /// required.
        /// </summary>
        IEnumerator GetImageFromUrl(string path, Action<byte[]> callback, Action error);

        void GetClubImagePath(Guid authorizationToken, string clubReferenceId,
            Action<List<ClubImageModel>> success = null,
            Action error = null);
    }
}

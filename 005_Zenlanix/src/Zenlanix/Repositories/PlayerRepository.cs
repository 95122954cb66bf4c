/*
 * Logs a player in against the network service and keeps the resulting player record in
 * TargetPlayer. GetPlayerDataWithSavedCredentials reads a stored username and encrypted password,
 * decrypts the password and hands both to GetPlayerInfo. GetPlayerInfo logs in, and on success
 * OnLogin requests the user's info with the auth token and loads the matching local player.
 * CreateOrEditPlayer then fills in that player, stores its password encrypted, saves it, announces
 * the login and sets the active and Sentry user. A logout event from EventManager triggers the
 * logged-out stream and clears the Sentry user.
 */
using System;
using DataSystem;
using DG.Tweening;
using Zenlanix;
using Zenlanix.Base;
using Zenlanix.Coordinators;
using Zenlanix.Data;
using Zenlanix.Data.Encryption;
using Zenlanix.EventSystem;
using Zenlanix.Networking;
using Zenlanix.Tools;
using Zenlanix.Workflows;
using SytaTra.Models.Account;
using SelmeDex;
using UniRx;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;
using Object = System.Object;


namespace Zenlanix.Repositories
{
    public class PlayerRepository : RepositoryBase
    {
        private readonly DataSystemFacade _dataSystemFacade;
        private readonly SentryCoordinator _sentryCoordinator;
        
        public const string PlayerNumberString = "Player #";
        public const string LeftHandednessKey = "left";
        public const string RightHandednessKey = "right";
        /// <summary>
        /// Handedness code the server sends for right-handed users; in CreateOrEditPlayer any other
        /// non-null value maps to left.
        /// </summary>
        public const string ReponseRightHandedness = "R";
        
        /// <summary>
        /// The logged-in stream carries no data and fires after the save attempt, even when
        /// UpdatePlayer threw.
        /// </summary>
        private Subject<Unit> _onPlayerLoggedInSubject = new Subject<Unit>();
        public IObservable<Unit> OnPlayerLoggedInObservable => _onPlayerLoggedInSubject.AsObservable();

        private Subject<Unit> _onPlayerLoggedOutSubject = new Subject<Unit>();
        public IObservable<Unit> OnPlayerLoggedOutObservable => _onPlayerLoggedOutSubject.AsObservable();

        /// <summary>
        /// Null until a login completes, so the properties below throw a NullReferenceException if
        /// read before then.
        /// </summary>
        public FsxLivePlayer<PerformanceSession, PerformanceShot> TargetPlayer { get; private set; }
        public string PlayerName => TargetPlayer.playerName;
        public int PlayerId => TargetPlayer.ID;
        public string PlayerGuid => TargetPlayer.Info.UserGuid;
        public string PlayerEmail => TargetPlayer.Info.Email;
        public string PlayerHandedness => TargetPlayer.Info.Handedness;
        
        public PlayerRepository(DataSystemFacade dataSystemFacade, SentryCoordinator sentryCoordinator)
        {
            _dataSystemFacade = dataSystemFacade;
            _sentryCoordinator = sentryCoordinator;
            
            // The conversion ignores the handler UniRx supplies and returns OnPlayerLoggedOut, so
            // each OnLogoutEvent call runs it directly. The empty Subscribe only keeps the event
            // hooked until _disposables is disposed.
            Observable.FromEvent<Action>(handler => OnPlayerLoggedOut,
                    h => EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent -= h)
                .ObserveOnMainThread()
                .Subscribe().AddTo(_disposables);
        }

        public void GetPlayerDataWithSavedCredentials()
        {
            // An empty default makes a missing key count as no saved login, so the method returns
            // without contacting the server.
            string username = PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey, "");
            string password = PlayerPrefs.GetString(PlayerPrefsKeys.PasswordKey, "");

            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
            {
                return;
            }
            
            EncryptionController encryptionController = new EncryptionController();
            // The password is stored encrypted and must be decrypted before it is sent to Login.
            password = encryptionController.DecryptString(password);

            GetPlayerInfo(username, password);
        }

        public void GetPlayerInfo(string username, string password)
        {
            Observable.Create<FsxLivePlayer<PerformanceSession, PerformanceShot>>(observer =>
            {
                // The failure callback is null, so a rejected login logs nothing here and the flow
                // simply stops. On success, the token goes on to OnLogin.
                ServiceLocator.Instance.NetworkManager.Login(username, password,
                    (login, authToken) =>
                    {
                        OnLogin(username, password, authToken);
                        observer.OnCompleted();
                    }, null);
                return Disposable.Empty;
            })
            .ObserveOnMainThread()
            .Subscribe();
        }

        private void OnPlayerLoggedOut()
        {
            _onPlayerLoggedOutSubject.OnNext(default);
            _sentryCoordinator.ClearSentryUser();
        }
        
        private void OnLogin(string username, string password, string authToken)
        {
            Observable.Create<FsxLivePlayer<PerformanceSession, PerformanceShot>>(observer =>
            {
                // Info is requested with the auth token from Login. The failure callback logs the
                // username and current environment.
                ServiceLocator.Instance.NetworkManager.GetPlayerInfo(username, authToken,
                    async (playerInfoResult, token) =>
                    {
                        //retreive player 
                        var player = await _dataSystemFacade.FetchPlayerByUsernameAsync(playerInfoResult.Username);
                        // With no local player for this username the flow ends here: TargetPlayer
                        // keeps its old value and no login is announced.
                        if (player == null)
                        {
                            return;
                        }

                        // Must be set before CreateOrEditPlayer, which edits TargetPlayer in
                        // place.
                        TargetPlayer = player;
                        CreateOrEditPlayer(playerInfoResult, password, authToken);
                        observer.OnCompleted();
                    },
                    () => { Logger.LogError("Unable to login with the user [" + username + "] on this server environment: " + Routing.GetEnvironment() + "."); });

                return Disposable.Empty;
            })
                .ObserveOnMainThread()
                .Subscribe();
        }
        
        private void CreateOrEditPlayer(GetUserInfoResult response, string password, string authToken)
        {
            Observable.Create<Unit>(observer =>
            {
                // The async lambda starts at once, so Create returns Disposable.Empty before the
                // awaits finish. The observer completes only after every step below.
                Action createOrEdit = async () =>
                {
                    //create new player
                    var username = response.Username;

                    // When no player is set, a new one is created through the facade and the
                    // facade's active player becomes the target.
                    if (TargetPlayer == null)
                    {
                        //create new one
                        await _dataSystemFacade.CreatePlayer(username, false, false);
                        TargetPlayer = _dataSystemFacade.GetActivePlayer();
                    }

                    //finish response
                    if (TargetPlayer.Info == null)
                    {
                        TargetPlayer.Info = new GetInfoResponse();
                    }

                    TargetPlayer.IsOnlineAccount = true;
                    TargetPlayer.FSXLiveUsername = username;
                    TargetPlayer.playerName = username;

                    TargetPlayer.Info.FirstName = response.FirstName;
                    TargetPlayer.Info.LastName = response.LastName;
                    TargetPlayer.Info.Email = response.Email;
                    TargetPlayer.Info.PhoneNumber = "";

                    TargetPlayer.authToken = authToken;

                    // "R" or a missing value gives "right" and RightHanded true. Any other code,
                    // such as "L", gives "left" and false.
                    TargetPlayer.Info.Handedness =
                        response.Handedness == ReponseRightHandedness || response.Handedness == null
                            ? RightHandednessKey
                            : LeftHandednessKey;
                    TargetPlayer.RightHanded = response.Handedness == ReponseRightHandedness || response.Handedness == null;

                    TargetPlayer.RememberMe = true;
                    if (TargetPlayer.RememberMe)
                    {
                        EncryptionController ec = new EncryptionController();
                        // The plain password is turned into ASCII bytes and encrypted with the
                        // controller's key, so only the encrypted form is stored on the player.
                        TargetPlayer.Password = ec.EncryptBytes(System.Text.Encoding.ASCII.GetBytes(password),
                            System.Text.Encoding.ASCII.GetBytes(ec.GetKey(false)));
                    }

                    PlayerSelectionComponent.SelectedPlayer = TargetPlayer;

                    try
                    {
                        // A failed save is only logged as a warning, and the login still goes
                        // ahead with the in-memory player.
                        await _dataSystemFacade.UpdatePlayer(TargetPlayer);
                    }
                    catch (Exception e)
                    {
                        Logger.LogWarning($"Exception on update player e {e}");
                    }
                    
                    // Subscribers are told about the login before SetActivePlayer and the Sentry
                    // user are set.
                    _onPlayerLoggedInSubject.OnNext(default);

                    _dataSystemFacade.SetActivePlayer(TargetPlayer, true);

                    // The Sentry user is built from values filled in above: the player's Info
                    // guid, the username and the server email.
                    _sentryCoordinator.SetSentryUser(PlayerGuid, PlayerName, PlayerEmail);

                    observer.OnCompleted();
                };
                createOrEdit();

                return Disposable.Empty;
            }).ObserveOnMainThread().Subscribe();
        }
    }
}

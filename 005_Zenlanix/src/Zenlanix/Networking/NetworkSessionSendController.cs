/*
 * Uploads locally recorded sessions to the player's online account through the NetworkManager's
 * callback-based calls and keeps the local upload flag in step. Control runs as a chain: log in
 * with the decrypted stored password, start a remote session, send each shot, send club data for
 * each accepted shot, and end the session once every club-data call has succeeded. Each callback
 * hops back to the Unity main thread through UnityMainThreadDispatcher. Any failed step in that
 * chain shows an error popup, marks the session NeedToUpload and persists it, so
 * TryToSendSessionAsync can retry it later. The caller's callback and the quit flag live in fields
 * shared by every session in flight, so each new SendSessionToServer call replaces them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelmeDex;
using SytaTra.Models.Shots;
using SytaTra.Models.Sessions;
using SytaTra.Models.Subscription;
using Zenlanix.Data.Encryption;
using Zenlanix.Networking.Data;
using NetworkingSessionModel = Zenlanix.Networking.Data.NetworkingSessionModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Licensing;
using DataSystem;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Networking
{
    public class NetworkSessionSendController
    {
        /// <summary>
        /// Created in the constructor and used only to recover the stored password before login.
        /// </summary>
        private EncryptionController _encryptionController;

        /// <summary>
        /// Maps a local session Id to the number of club-data uploads still pending for it. It is a
        /// concurrent dictionary because the club-data success callback updates it directly rather
        /// than through the main-thread dispatcher.
        /// </summary>
        private ConcurrentDictionary<int, int> _shotRequestCounter = new ConcurrentDictionary<int, int>();

        /// <summary>
        /// Set on each SendSessionToServer call; when true, the success popup is given
        /// ExitAppAction as its callback.
        /// </summary>
        private bool _isQuitAppAfterLoad;
        /// <summary>
        /// Caller's completion callback, run after a session ends successfully or after a failure
        /// is recorded; each SendSessionToServer call overwrites it, even with null.
        /// </summary>
        private Action _callback;

        /// <summary>
        /// Club values at or above this are treated as invalid and sent as null; see
        /// CheckFloatData.
        /// </summary>
        private const int ThresholdForGarbage = 1_000_000;
        
        /// <summary>
        /// Upload limit for Silver subscriptions: an upload starts only while the account holds
        /// fewer sessions than this.
        /// </summary>
        private const int SessionResultMaxCount = 20;
        
        private const string SessionCreationEventName = "SessionCreation";

        /// <summary>
        /// Compared with the subscription level using exact, case-sensitive string equality; any
        /// level other than Basic or Silver is treated as unlimited.
        /// </summary>
        private const string BasicSubscriptionLevel = "Basic";
        private const string SilverSubscriptionLevel = "Silver";
        private const string GoldSubscriptionLevel = "Gold";

        /// <summary>
        /// Used as localization keys for LanguageProcessor.GetString when building the success
        /// popup.
        /// </summary>
        private const string Title = "Session Upload";
        private const string Description = "Your Session(s) have successfully uploaded to your FSX Live account";

        private readonly IUiManager _uiManager;
        private readonly DataSystem.DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// Marks that a database update is running; it is volatile so each pass of the wait loop in
        /// QueueSessionForDBUpdate rereads the current value.
        /// </summary>
        private volatile bool _isUpdatingSession = false;

        public NetworkSessionSendController(IUiManager uiManager, DataSystem.DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _encryptionController = new EncryptionController();
            _dataSystemFacade = dataSystemFacade;
        }

        /// <summary>
        /// Persists a session without being awaited. It yields until no other update holds the
        /// flag, takes the flag, awaits UpdateSessionAsync and releases the flag in finally, so a
        /// failed update cannot leave later ones waiting forever. Errors are logged rather than
        /// rethrown, because an async void method cannot be awaited by its callers.
        /// </summary>
        private async void QueueSessionForDBUpdate(PerformanceSession sessionToUpdate)
        {
            //if another task is using the db currently wait
            while (_isUpdatingSession)
            {
                // Task.Yield hands control back so the update holding the flag can progress before
                // the check repeats.
                await Task.Yield();
            }
            _isUpdatingSession = true;
            try
            {
                await _dataSystemFacade.UpdateSessionAsync(sessionToUpdate);
            }
            catch (Exception e)
            {
                Logger.Log($"Session update failed: {e}");
            }
            finally
            {
                _isUpdatingSession = false;
            }
        }
        
        /// <summary>
        /// Retries every stored session still flagged for upload. It returns early when the
        /// connection check throws or when nothing is pending. Otherwise it groups sessions by
        /// player, fetching each player once, and starts an upload only for online accounts. The
        /// uploads are not awaited, so this task completes before they finish.
        /// </summary>
        public async Task TryToSendSessionAsync()
        {
            bool hasInternetConnection = true;
            try
            {
                // A failed check is reported by an exception rather than a return value, so any
                // exception counts as offline.
                await ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync();
            }
            catch (Exception)
            {
                hasInternetConnection = false;
            }
            
            if (!hasInternetConnection) 
            { 
                return;
            }
            var sessions = await _dataSystemFacade.GetSessionsNeedToUpload();
            if (sessions.Count == 0)
            {
                return;
            }
            Dictionary<int, FsxLivePlayer<PerformanceSession, PerformanceShot>> playersDictionary = new Dictionary<int, FsxLivePlayer<PerformanceSession, PerformanceShot>>();
            foreach (var session in sessions)
            {
                if (session.NeedToUpload)
                {
                    // PlayerID is stored as text; int.Parse throws FormatException for a
                    // non-numeric value, which propagates out of this method and stops the
                    // remaining sessions.
                    int sessionPlayerId = int.Parse(session.PlayerID);
                    FsxLivePlayer<PerformanceSession, PerformanceShot> player;
                    // Caches fetched players so repeated sessions of one player trigger a single
                    // fetch; for example, three sessions of player 7 cause one
                    // FetchPlayerByIdAsync call.
                    if (playersDictionary.ContainsKey(sessionPlayerId))
                    {
                        player = playersDictionary[sessionPlayerId];
                    }
                    else
                    {
                        player = await _dataSystemFacade.FetchPlayerByIdAsync(sessionPlayerId);
                        playersDictionary.Add(sessionPlayerId, player);
                    }

                    if (player.IsOnlineAccount)
                    {
                        // Called without a callback or quit flag, so it resets _callback to null
                        // and _isQuitAppAfterLoad to false for every session still in flight.
                        SendSessionToServer(player, session);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for one session. It shows the loading page, closes the send, end-session and
        /// exit dialogs, stores the callback and quit flag, and begins the login chain for online
        /// accounts.
        /// </summary>
        public void SendSessionToServer(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session, bool isQuitAppAfterLoad = false, Action callback = null)
        {
            _callback = callback;
            // The loading overlay is removed again by DestroyAllPageOfType when the chain ends,
            // whether it succeeds or fails.
            _uiManager.CreatePage<CanvasLoadingPage>().SetActive(true, new BoolStateUiData { Data = true});
            _uiManager.HidePopup<SendSessionToFSXLive>();
            _uiManager.DestroyPage<SendSessionToFSXLive>();
            _uiManager.DestroyPage<EndSessionDialog>();
            _uiManager.HidePopup<ExitApplicationPage>();

            _isQuitAppAfterLoad = isQuitAppAfterLoad;

            
            //Do Push to FSXLive only when a player is online, otherwise do NOT push to server
            if (player.IsOnlineAccount)
            {
                MakeLogin(player, session);
            }
        }

        /// <summary>
        /// Shared failure path for every step of the chain. The work is queued to the main thread
        /// because it touches UI pages. It replaces the loading page with an information popup,
        /// reusing an existing popup if there is one, flags the session for a later retry, runs the
        /// caller's callback and persists the flag.
        /// </summary>
        private void UploadSessionLater(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {   
                _uiManager.DestroyAllPageOfType<CanvasLoadingPage>();
                var popup = _uiManager.GetElement<InformationPopup>();
                if (popup == null)
                {
                     popup = _uiManager.CreatePage<InformationPopup>();
                }

                popup.SetMessageData(LanguageProcessor.GetString("An Error Occurred"), LanguageProcessor.GetString("The session will be uploaded when a connection is available."));
               
                // Setting the flag before persisting is what makes TryToSendSessionAsync pick the
                // session up again.
                session.NeedToUpload = true;
                _callback?.Invoke();
                QueueSessionForDBUpdate(session);
            });
        }
        
        /// <summary>
        /// Decrypts the stored password with a key built from the ASCII bytes of GetKey, then logs
        /// in. On success it saves the returned token on the player before starting the remote
        /// session. The token must be text that new Guid can parse, since every later request
        /// converts it that way.
        /// </summary>
        private void MakeLogin(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            byte[] getBytes = System.Text.Encoding.ASCII.GetBytes(_encryptionController.GetKey());
            string decryptData = System.Text.Encoding.ASCII.GetString(_encryptionController.DecryptBytes(player.Password, getBytes));
            ServiceLocator.Instance.NetworkManager.Login(player.FSXLiveUsername, decryptData,
                (login, authToken) =>
                {
                    // Queued to the dispatcher so the player update and the next request run on
                    // the main thread.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        player.authToken = authToken;
                        _dataSystemFacade.UpdatePlayer(player);
                        // Registers the username and token with the NetworkManager before any
                        // session request is made.
                        ServiceLocator.Instance.NetworkManager.AddUserAsLoggedIn(player.FSXLiveUsername, authToken);
                        
                        SendStartSession(player, session);
                    });
                },
                errorMessage =>
                {
                    UploadSessionLater(player, session);
                    session.NeedToUpload = false;
                });
        }

        /// <summary>
        /// Opens a remote session and, on success, stores its GUID on the local session and
        /// persists it before any shot is sent. Every shot and club-data request is tagged with
        /// that GUID.
        /// </summary>
        private void SendStartSession(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                // session.Created holds a tick count as text. It is parsed with long.Parse and
                // passed to the DateTime ticks constructor, so a non-numeric value throws before
                // the request is sent.
                ServiceLocator.Instance.NetworkManager.StartSession(new StartSessionParams
                    {
                        SessionDate = new DateTime(long.Parse(session.Created)),
                        Name = session.Name,
                        ApplicationGuid = new Guid(FSXLiveKeyManager.GetID),
                        Comment = "",
                        EventName = SessionCreationEventName,
                        Location = " ",
                        AuthorizationToken = new Guid(player.authToken),
                        SubEventName = ""
                    },
                    async (startSessionResult) =>
                    {
                        // Stored as text and parsed back with new Guid by CopyClubData and
                        // SendEndSession.
                        session.SessionGUID = startSessionResult.SessionGuid.ToString();
                        QueueSessionForDBUpdate(session);
                        SendShots(player, session);
                    },
                    () =>
                    {
                        UploadSessionLater(player, session);
                    });
            });
        }

        /// <summary>
        /// Sends all shots in parallel. The counter starts at the shot count, and each club-data
        /// success decrements it; the session ends when it reaches 0. For example, 3 shots give 3,
        /// 2, 1, 0, then EndSession. Each send sets the count to the current shot count, so a
        /// retried session starts from the full count.
        /// </summary>
        private void SendShots(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            // With a null session or shot list nothing is sent, and the remote session is not
            // ended here.
            if(session != null && session.Shots != null)
            {
                _shotRequestCounter[session.Id] = session.Shots.Count;

                foreach (var shot in session.Shots)
                {
                    // One ShotPlay request is sent per shot, without waiting for earlier ones to
                    // finish.
                    var playShotModel = new PlayShotModel(shot, session.SessionGUID);
                    ServiceLocator.Instance.NetworkManager.ShotPlay(
                        CopyShotPlay(playShotModel, player.authToken),
                        shotPlayResult =>
                        {
                            UnityMainThreadDispatcher.Instance().Enqueue(() =>
                            {
                                // The server-assigned ShotId from the shot response links the club
                                // data to that shot.
                                SendClubData(player, session, shot, shotPlayResult.ShotId );
                            });
                        },
                        () =>
                        {
                            // A failed shot never gets club data, so the counter stays above zero
                            // and EndSession is not sent for this attempt.
                            UploadSessionLater(player, session);
                        });
                }
                // With no shots, no club-data callback would ever bring the counter to 0, so the
                // session is ended here directly.
                if (session.Shots.Count == 0)
                {
                    SendEndSession(player, session);
                }
            }
        }

        /// <summary>
        /// Copies the shot model into request parameters field by field. SessionID and the auth
        /// token are parsed with new Guid and ShotDate with DateTime.Parse, so malformed text
        /// throws FormatException here before any request is made.
        /// </summary>
        private ShotPlayParams CopyShotPlay(PlayShotModel shot, string authToken)
        {
            return new ShotPlayParams
            {
                ApplicationCode = shot.ApplicationCode,
                ApplicationType = shot.ApplicationType,
                ApplicationTypeID = shot.ApplicationTypeID,
                Azimuth_DEG = shot.Azimuth_DEG,
                AuthorizationToken = new Guid(authToken),
                AzimuthDeflection_DEG = shot.AzimuthDeflection_DEG,
                BackSpin_RPM = shot.BackSpin_RPM,
                BallName = shot.BallName,
                BallSpeed_MS = shot.BallSpeed_MS,
                BallTypeID = shot.BallTypeID,
                BayID = shot.BayID,
                CallerApplication = shot.CallerApplication,
                ClubName = shot.ClubName,
                ClubTypeID = shot.ClubTypeID,
                Company = shot.Company,
                DecelerationAfterRoll_MS2 = shot.DecelerationAfterRoll_MS2,
                DeviceName = shot.DeviceName,
                DistancetoPin_M = shot.DistancetoPin_M,
                DropOrRehit = shot.DropOrRehit,
                Elevation_DEG = shot.Elevation_DEG,
                EndLocation = shot.EndLocation,
                Facility = shot.Facility,
                FirmwareVersion = shot.FirmwareVersion,
                FlightCarryDistance_M = shot.FlightCarryDistance_M,
                FlightDescentAngle_DEG = shot.FlightDescentAngle_DEG,
                FlightMaxHeight_M = shot.FlightMaxHeight_M,
                FlightOfflineDistance_M = shot.FlightOfflineDistance_M,
                FlightTotalDistance_M = shot.FlightTotalDistance_M,
                FullRoll_RPM = shot.FullRoll_RPM,
                HardwareVersion = shot.HardwareVersion,
                HoleNumber = shot.HoleNumber,
                IdealBallSpeed_RPM = shot.IdealBallSpeed_RPM,
                LaunchSpinAxis_DEG = shot.LaunchSpinAxis_DEG,
                LaunchSpinTotal_RPM = shot.LaunchSpinTotal_RPM,
                Mulligan = shot.Mulligan,
                PenaltyStrokes = shot.PenaltyStrokes,
                PracticeShot = shot.PracticeShot,
                Result = shot.Result,
                SDKValidationToken = shot.SDKValidationToken,
                SerialNumber = shot.SerialNumber,
                SessionID = new Guid(shot.SessionID),
                ShotDate = DateTime.Parse(shot.ShotDate),
                ShotDirection = shot.ShotDirection,
                ShotNumber = shot.ShotNumber,
                ShotType = shot.ShotType,
                SideSpin_RPM = shot.SideSpin_RPM,
                SkidDistance_MM = shot.SkidDistance_MM,
                StartLocation = shot.StartLocation,
                Stimp_M = shot.Stimp_M,
                TimeToFullRoll_S = shot.TimeToFullRoll_S,
                TotalSpin_RPM = shot.TotalSpin_RPM
            };
        }
        
        /// <summary>
        /// Builds the club-data model from the local shot and the server's shot id, then sends it.
        /// Only the success callback moves the counter, so the session ends after the last
        /// club-data success, whichever shot it belongs to.
        /// </summary>
        private void SendClubData(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session, PerformanceShot shot, string shotId)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                ClubDataModel clubDataModel = new ClubDataModel(shot, session.SessionGUID, shotId);
                ServiceLocator.Instance.NetworkManager.ClubData(CopyClubData(clubDataModel, player.authToken),
                    () =>
                    {
                        // EndSession also requires TryRemove to succeed, so only the callback that
                        // removes the entry sends it, and the entry is cleared for the next
                        // attempt.
                        if (_shotRequestCounter.AddOrUpdate(session.Id, 0, (key, value) => value - 1) == 0 &&
                            _shotRequestCounter.TryRemove(session.Id, out _))
                        {
                            SendEndSession(player, session);
                        }
                    }, () =>
                    {
                        UploadSessionLater(player, session);
                    });
            });
        }


        /// <summary>
        /// Passes club values through CheckFloatData so implausibly large readings become null;
        /// ClubSpeedAtImpact_MS is always sent as null, whatever the model holds.
        /// </summary>
        private ClubDataParams CopyClubData(ClubDataModel clubDataModel, string authToken)
        {
            DateTime ShotDate = DateTime.UtcNow;
            DateTime.TryParse(clubDataModel.ShotDate, out ShotDate);

            return new ClubDataParams
            {
                AuthorizationToken = new Guid(authToken),
                SessionID = new Guid(clubDataModel.SessionID),
                ShotID = clubDataModel.ShotID,
                ShotDate = ShotDate,
                ClubSpeed_MS = CheckFloatData(clubDataModel.ClubSpeed_MS),
                Efficiency = CheckFloatData(clubDataModel.Efficiency),
                AngleOfAttack_DEG = CheckFloatData(clubDataModel.AngleOfAttack_DEG),
                ClosureRate_DEGS = CheckFloatData(clubDataModel.ClosureRate_DEGS),
                ClubPath_DEG = CheckFloatData(clubDataModel.ClubPath_DEG),
                ClubSpeedAtImpact_MS = null,
                FaceImpactHorizontal_MM = CheckFloatData(clubDataModel.FaceImpactHorizontal_MM),
                FaceImpactVertical_MM = CheckFloatData(clubDataModel.FaceImpactVertical_MM),
                FaceToTarget_DEG = CheckFloatData(clubDataModel.FaceToTarget_DEG),
                FAxis_DEG = CheckFloatData(clubDataModel.FAxis_DEG),
                Lie_DEG = CheckFloatData(clubDataModel.Lie_DEG),
                Loft_DEG = CheckFloatData(clubDataModel.Loft_DEG),

            };
        }

        /// <summary>
        /// Returns the value when it is below 1,000,000 and null otherwise; for example, 45.2 stays
        /// 45.2 while 1,500,000 becomes null. NaN also becomes null, because any comparison with
        /// NaN is false, and negative values always pass.
        /// </summary>
        private float? CheckFloatData(float data)
        {
            float? defaultData = null;
            if (data < ThresholdForGarbage)
            {
                defaultData = data;
            }
            return defaultData;
        }
        
        /// <summary>
        /// Closes the remote session. On success it clears the upload flag, persists it, swaps the
        /// loading page for a localized success popup and runs the caller's callback. On failure it
        /// falls back to UploadSessionLater.
        /// </summary>
        private void SendEndSession(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            ServiceLocator.Instance.NetworkManager.EndSession(new EndSessionParams
            {
                SessionID = new Guid(session.SessionGUID),
                AuthorizationToken = new Guid(player.authToken)
            }, () =>
            {
                UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                {
                    session.NeedToUpload = false;
                    QueueSessionForDBUpdate(session);

                    _uiManager.DestroyAllPageOfType<CanvasLoadingPage>();
                    Action exitAction = null;
                    // Only when the upload was started with the quit flag does the popup receive
                    // ExitAppAction; otherwise its callback is null.
                    if (_isQuitAppAfterLoad)
                    {
                        exitAction = ExitAppAction;
                    }

                    var information = _uiManager.GetElement<InformationPopup>();
                    if (information == null)
                    {
                        information = _uiManager.CreatePage<InformationPopup>();
                    }

                    information.SetActive(true, new ErrorMessageUiData
                    {
                        Title = LanguageProcessor.GetString(Title),
                        Message = LanguageProcessor.GetString(Description),
                        Callback = exitAction
                    });

                    _callback?.Invoke();
                });
            }, () =>
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    UploadSessionLater(player, session);
                });
            });
        }

        /// <summary>
        /// Runs the caller's callback before Application.Quit so the callback executes first.
        /// </summary>
        private void ExitAppAction()
        {
            _callback?.Invoke();
            Application.Quit();
        }

        /// <summary>
        /// Applies the subscription's upload limit before starting a session: Basic and Silver
        /// fetch the account's session count, while any other level starts at once. Basic starts
        /// when the account has fewer than 10 sessions; otherwise it shows the limit popup listing
        /// the stored sessions, whose load action starts the session anyway. Silver starts below
        /// SessionResultMaxCount and otherwise does nothing.
        /// </summary>
        private void GetSessionsCount(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session, GetSubscriptionTypeResult getSubscriptionDataModel = null)
        {
            if (getSubscriptionDataModel.SubscriptionDetails.SubscriptionLevel == BasicSubscriptionLevel || getSubscriptionDataModel.SubscriptionDetails.SubscriptionLevel == SilverSubscriptionLevel)
            {
                ServiceLocator.Instance.NetworkManager.GetUserSessions(new Guid(player.authToken),
                    (getUserSessionsResult) =>
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            Logger.Log($"UserSessionCount {getUserSessionsResult.Count}");
                            if (getSubscriptionDataModel.SubscriptionDetails.SubscriptionLevel == BasicSubscriptionLevel)
                            {
                                // If you have less than 10 sessions then you can send one
                                if (getUserSessionsResult.Count < 10)
                                {
                                    // For example, a Basic account with 9 stored sessions starts
                                    // here; with 10 it reaches the popup below.
                                    SendStartSession(player, session);
                                    return;
                                }

                                var networkSessionData = new PlmSubscriptionSessionSendUiData()
                                {
                                    loadAction = () => { SendStartSession(player, session); },
                                    cancelAction = () => { Logger.Log("Don't send session"); },
                                    isGoldSubscription = true,
                                    authToken = player.authToken
                                };

                                // The list is created only if the UI data has not already supplied
                                // one.
                                networkSessionData.networkingSessionModel ??= new List<NetworkingSessionModel>();
                                for (int i = 0; i < getUserSessionsResult.Sessions.Count; i++)
                                {
                                    networkSessionData.networkingSessionModel.Add(new NetworkingSessionModel()
                                    {
                                        AppModuleID = getUserSessionsResult.Sessions[i].AppModuleID,
                                        AppModuleName = getUserSessionsResult.Sessions[i].AppModuleName,
                                        Comment = getUserSessionsResult.Sessions[i].Comment,
                                        Created = (DateTime)getUserSessionsResult.Sessions[i].Created,
                                        Ended = (DateTime)getUserSessionsResult.Sessions[i].Ended,
                                        Guid = getUserSessionsResult.Sessions[i].Guid,
                                        Name = getUserSessionsResult.Sessions[i].Name,
                                        ShotsPlayedCount = getUserSessionsResult.Sessions[i].ShotsPlayedCount
                                    });
                                }



                                _uiManager.ShowPopup<PLMSubscriptionUploadLimitPage>(
                                    networkSessionData);
                            }
                            else if (getSubscriptionDataModel.SubscriptionDetails.SubscriptionLevel == SilverSubscriptionLevel)
                            {
                                // For example, 19 stored sessions start the upload; at 20 or more
                                // nothing is sent and no popup is shown.
                                if (getUserSessionsResult.Count < SessionResultMaxCount)
                                {
                                    SendStartSession(player, session);
                                }
                            }

                        });
                    });
            }
            else
            {
                Logger.Log("Gold Subscription, unlimited session loading");
                SendStartSession(player, session);
            }

        }

        /// <summary>
        /// Requests the account's subscription type and hands the result to GetSessionsCount on the
        /// main thread; no failure callback is passed.
        /// </summary>
        private void GetSubscriptionType(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            ServiceLocator.Instance.NetworkManager.GetSubscriptionType(new GetSubscriptionTypeParams
                {
                    AuthorizationToken = new Guid(player.authToken),
                    DeviceId = new Guid()
                },
                (subscriptionResponse) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        GetSessionsCount(player, session, subscriptionResponse);
                    });
                });
        }
        
        /// <summary>
        /// Requests deletion of a remote session; both strings must parse as a Guid, and no success
        /// or failure callback is passed.
        /// </summary>
        public void DeleteSession(string authToken, string sessionGUID)
        {
            ServiceLocator.Instance.NetworkManager.DeleteSession(new DeleteSessionParams
                {
                    SessionGuid = new Guid(sessionGUID),
                    AuthorizationToken = new Guid(authToken)
                });
        }
    }
}

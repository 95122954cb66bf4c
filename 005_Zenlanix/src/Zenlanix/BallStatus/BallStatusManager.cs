/*
 * Turns ball status updates from the hit-zone data processor into C# events raised on Unity's main
 * thread, and tracks whether a launched ball is still in flight. The constructor subscribes
 * HandleStatusDataReceived to the processor and HandleOnBallLanding to the shot-processed event,
 * and the finalizer removes both. Each status update sets CurrentStatus at once on the calling
 * thread, then queues the matching Process method. That method fills the shared base fields
 * through AddBaseParamsToEventArgs and raises one event. ballInFlight is set on launch and cleared
 * when a shot total is processed.
 */
using System;
using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix.EventSystem;
using Zenlanix.SDK;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.BallStatus
{
    partial class BallStatusManager
    {
        #region EventManagement
        public event EventHandler<OnNoBallsInHitZoneArgs> OnNoBallsInHitZone;
        public event EventHandler<OnBallsInHitZoneArgs> OnBallsInHitZone;
        public event EventHandler<OnBallLockedArgs> OnBallLocked;
        public event EventHandler<OnBallLaunchedArgs> OnBallLaunched;
        #endregion


        /// <summary>
        /// Set true just before OnBallLaunched fires and set false when OnShotTotalProcessed is
        /// raised.
        /// </summary>
        public bool ballInFlight;
        private static BallStatusManager _instance;

        public BallStatusManager()
        {
            CoreServiceLocator.Instance.HitZoneDataProcessor.SubscribeStatusDataProcess(true, HandleStatusDataReceived);
            EventManager.Instance.GetEvent<OnShotTotalProcessed>().objectEvent += HandleOnBallLanding;
        }

        /// <summary>
        /// The instance is created lazily on first access, and that first access also runs the
        /// constructor's subscriptions.
        /// </summary>
        public static BallStatusManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BallStatusManager();
                }

                return _instance;
            }
            private set => _instance = value;
        }

        public StatusData.BallStatus CurrentStatus { get; private set; }

        ~BallStatusManager()
        {
            CoreServiceLocator.Instance.HitZoneDataProcessor.SubscribeStatusDataProcess(false, HandleStatusDataReceived);
            EventManager.Instance.GetEvent<OnShotTotalProcessed>().objectEvent -= HandleOnBallLanding;
        }
        
        /// <summary>
        /// Zone and club type are read here on the receiving thread, but the event args read them
        /// again through AddBaseParamsToEventArgs when the queued call runs on the main thread.
        /// </summary>
        public void HandleStatusDataReceived(object sender, StatusData statusData)
        {
            var zoneType = Instance.GetZoneType;
            var clubType = Instance.GetClubType;
            var ballStatus = statusData.Status;
            // The in-hit-zone handler is in BallStatusManager.InHitZone.cs; any status outside these
            // four throws before CurrentStatus is updated.
            Action<object, StatusData, HitZoneDataProcessor.ZoneType> processStatusFunc = ballStatus switch
            {
                StatusData.BallStatus.NoBalls      => ProcessStatusNone,
                StatusData.BallStatus.OneOrMoreBalls => ProcessStatusInHitZone,
                StatusData.BallStatus.LockedOnBall      => ProcessStatusLock,
                StatusData.BallStatus.BallLaunched  => ProcessStatusLaunched,
                _                                         => throw new ArgumentOutOfRangeException()
            };

            // This is updated before the queued handler runs, so CurrentStatus can already show
            // the new status before listeners have been told of it.
            CurrentStatus = ballStatus;

            // Subscribers are invoked from the main-thread queue rather than on the thread that
            // delivered the status, so they can use Unity objects.
            UnityMainThreadDispatcher.Instance().Enqueue(() => processStatusFunc(sender, statusData, zoneType));
        }

        /// <summary>
        /// Fills the four fields every event carries: the sending device, plus zone type, club mode
        /// and capture-area size read from the processor at call time.
        /// </summary>
        private void AddBaseParamsToEventArgs(object device, BaseHitZoneArgs baseHitZoneArgs)
        {
            baseHitZoneArgs.deviceObject = device;
            baseHitZoneArgs.zoneType = GetZoneType;
            baseHitZoneArgs.clubType = GetClubType;
            baseHitZoneArgs.captureAreaDimensions = GetHitZoneDimensions;
        }
        
        private void ProcessStatusNone(object device, StatusData statusData, HitZoneDataProcessor.ZoneType zoneType)
        {
            var eventArgs = new OnNoBallsInHitZoneArgs();
            AddBaseParamsToEventArgs(device, eventArgs);
            OnNoBallsInHitZone?.Invoke(this, eventArgs);
        }
        
        private void ProcessStatusLock(object device, StatusData statusData, HitZoneDataProcessor.ZoneType zoneType)
        {
            var eventArgs = new OnBallLockedArgs();
            AddBaseParamsToEventArgs(device, eventArgs);
            // The first ball is read without a count check, so a locked status must carry at least
            // one ball; the processor converts its pixel point to a Vector2.
            eventArgs.ballPosition = CoreServiceLocator.Instance.HitZoneDataProcessor.ConvertPixelPoint(statusData.Balls[0]);

            OnBallLocked?.Invoke(this, eventArgs);
        }
        
        private void ProcessStatusLaunched(object device, StatusData statusData, HitZoneDataProcessor.ZoneType zoneType)
        {
            var eventArgs = new OnBallLaunchedArgs();
            AddBaseParamsToEventArgs(device, eventArgs);
            // With no status data or an empty ball list, the launch is still reported, with
            // Vector2.zero as the position.
            if (statusData != null && statusData.Balls != null && statusData.Balls.Count > 0)
            {
                Vector2 ballPos = CoreServiceLocator.Instance.HitZoneDataProcessor.ConvertPixelPoint(statusData.Balls[0]);
                eventArgs.ballPosition = ballPos;
            }
            else
            {
                eventArgs.ballPosition = Vector2.zero;
            }
            
            // The flag is set before invoking so that subscribers already see the ball as in
            // flight.
            ballInFlight = true;
            OnBallLaunched?.Invoke(this, eventArgs);
        }

        void HandleOnBallLanding(object obj)
        {
            ballInFlight = false;
        }

        public Vector2 GetHitZoneDimensions => CoreServiceLocator.Instance.HitZoneDataProcessor.GetHitZoneDimensions();
        public HitZoneDataProcessor.ZoneType GetZoneType => CoreServiceLocator.Instance.HitZoneDataProcessor.SelectedZoneType;
        public StatusData.ClubMode GetClubType => CoreServiceLocator.Instance.HitZoneDataProcessor.ClubTrackingType;
    }

    public class BaseHitZoneArgs : EventArgs
    {
        public object deviceObject;
        public HitZoneDataProcessor.ZoneType zoneType;
        public StatusData.ClubMode clubType;
        public Vector2 captureAreaDimensions;
    }

    public class OnNoBallsInHitZoneArgs : BaseHitZoneArgs
    {
    }
    
    public class OnBallsInHitZoneArgs : BaseHitZoneArgs
    {
        public List<Vector2> ballPositions;
    }

    public class OnBallLockedArgs : BaseHitZoneArgs
    {
        public Vector2 ballPosition;
    }
    
    public class OnBallLaunchedArgs : BaseHitZoneArgs {
        public Vector2 ballPosition;
    }
}

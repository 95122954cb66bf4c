/*
 * Holds which player, session, shot group and shot are currently active, and keeps them
 * consistent: choosing a session selects its last shot group and that group's last shot, choosing
 * a group selects its last shot, and choosing a player clears all three. Each setter writes the
 * backing fields directly and then calls ActiveNotifications once. That call builds a single
 * shared args object and, unless notifications are turned off, raises OnActive and a property
 * change. A player change is also pushed to an observable that two data-source interfaces expose.
 */
using System;
using System.Linq;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using SelmeDex;
using UnityEngine;
using Utils;

namespace DataSystem
{
    // this class tells various other parts of the application what session, shotgroup and shot is "active". 
    // For example, when a user goes to the shot history page. It will target the most recent session with its last club and last shot.
    public class PerformanceActiveDataTargetManager: ActiveDataTargetManager<PerformanceSession, PerformanceShot>, IColorProvider, ILeftMenuDAActiveDataManagerDataSource, ISessionDAActiveDataManagerDataSource
    {
        public delegate void OnActiveChanged(PerformanceAppActiveArgs args);

        public event OnActiveChanged OnActive;
        /// <summary>
        /// When false, the active fields and the tracked args still update, but neither OnActive
        /// nor the property change is raised.
        /// </summary>
        public bool triggerActiveArgs = true;

        /// <summary>
        /// Created on the first notification and then updated in place, so every OnActive
        /// subscriber receives the same instance each time.
        /// </summary>
        private PerformanceAppActiveArgs _trackedArgs;
        private ShotGroup _activeShotGroup; 
        private SObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> _onActivePlayerObservable = new SObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>>();

        
        private const string PropertyChangeParameter = "InternalCall";
        private const string ActiveShotGroupLabel = "ActiveShotGroup";
        private const string ActiveSessionLabel = "ActiveSession";
        private const string ActiveShotNotification = "ActiveShot";
        private const string ActivePlayerNotification = "ActivePlayer";

        
        /// <summary>
        /// Color32 components are bytes, so the fallback is black with alpha 1 out of 255, which is
        /// almost fully transparent.
        /// </summary>
        public Color32 Color => _activeShotGroup == null ? new Color32(0,0,0,1) : _activeShotGroup.Color;
        
        public ShotGroup ActiveShotGroup
        {
            get => _activeShotGroup;
            set
            {
                // Reference comparison: assigning the instance that is already active does nothing
                // and sends no notification.
                if(!ReferenceEquals(_activeShotGroup,value))
                {
                    _activeShotGroup = value;
                    
                    // Takes the group's last shot and clears the shot when the group is null or
                    // empty. The active session is left as it is.
                    if(_activeShotGroup != null && _activeShotGroup.Shots != null && _activeShotGroup.Shots.Count > 0) 
                    { 
                        _activeShot = _activeShotGroup.Shots.LastOrDefault(); 
                    }
                    else
                    {
                        _activeShot = null;
                    }

                    ActiveNotifications(typeof(ShotGroup), ActiveShotGroupLabel);
                }
            }
        }

        public override PerformanceSession ActiveSession
        {
            get => _activeSession;
            set
            {
                if(!ReferenceEquals(_activeSession,value))
                {
                    _activeSession = value;

                    // With a null session the ?. makes the comparison false, so the else branch
                    // clears the group and the shot. Example: a session with groups [A, B], where
                    // B holds shots [s1, s2], selects B and s2.
                    if(_activeSession?.ShotGroups.Count > 0)
                    {
                        _activeShotGroup = _activeSession.ShotGroups.Last();
    
                        if(_activeShotGroup?.Shots.Count > 0)
                        {
                            _activeShot = _activeShotGroup.Shots.Last();
                        }
                        else
                        {
                            _activeShot = null;
                        }
                    }
                    else
                    {
                        _activeShotGroup = null;
                        _activeShot = null;
                    }

                    ActiveNotifications(typeof(PerformanceSession), ActiveSessionLabel);
                }
            }
        }

        public override PerformanceShot ActiveShot
        {
            get => _activeShot;
            set
            {
                if(!ReferenceEquals(_activeShot,value))
                {
                    _activeShot = value;

                    ActiveNotifications(typeof(PerformanceShot), ActiveShotNotification);
                }
            }
        }

        public override FsxLivePlayer<PerformanceSession, PerformanceShot> ActivePlayer
        {
            get => _activePlayer;
            set
            {
                // There is no equality check here, so every assignment clears the session, group
                // and shot and notifies, even for the same player. Fields are written directly so
                // that only one notification is raised.
                _activePlayer = value;
                _activeSession = null;
                _activeShotGroup = null;
                _activeShot = null;
                
                // Observable subscribers are told about the new player before OnActive fires.
                _onActivePlayerObservable.OnNext(_activePlayer);
                
                ActiveNotifications(typeof(FsxLivePlayer<PerformanceSession,PerformanceShot>), ActivePlayerNotification);
            }
        }

        public void ActiveNotifications(Type triggerType,string propertyChanged)
        {
            // The args are built from the current fields. triggerType tells listeners which level
            // of the hierarchy changed.
            PerformanceAppActiveArgs args = new PerformanceAppActiveArgs(_activePlayer,_activeSession,_activeShotGroup,_activeShot,triggerType);

            if(_trackedArgs != null)
            {
                _trackedArgs.UpdateActives(args);
            }
            else
            {
                _trackedArgs = args;
            }

            if(triggerActiveArgs)
            {
                OnActive?.Invoke(_trackedArgs);
                
                OnPropertyChanged(propertyChanged);
            }
        }

        /// <summary>
        /// Both interface properties wrap the same subject, so subscribers of either one see the
        /// same player changes.
        /// </summary>
        IObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> ILeftMenuDAActiveDataManagerDataSource.OnActivePlayerObservable => 
            this._onActivePlayerObservable.AsObservable();
        
        IObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> ISessionDAActiveDataManagerDataSource.OnActivePlayerObservable => 
            this._onActivePlayerObservable.AsObservable();
    }
}

/*
 * Gathers the left menu's state (handedness, visibility, branding logo, active player, sessions,
 * shot groups and compare mode) and exposes each piece as an observable for the coordinator and
 * the controller. BehaviorSubjects hold handedness, visibility and logo, so late subscribers get
 * the current value. Plain Subjects carry one-off events such as sessions added or removed.
 * Dependencies arrive through Zenject's Inject method, and FSXProInitializer is handed over later
 * through the injection coordinator. The logo always changes through LogoToUse, whose setter
 * pushes each new sprite to subscribers.
 */
using System;
using DataSystem;
using static PRIBEVIO.StatusData;
using SelmeDex;
using FSXPro;
using Zenlanix;
using Zenlanix.Base;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools.ShotTree.Models;
using UniRx;
using UnityEngine;
using Utils;
using Zenject;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public partial class LeftMenuDataAggregator: DataAggregatorBase, ILeftMenuCoordinatorDataSource, ILeftMenuControllerDataSource, IBottomDataTilesControllerLhmDataSource
    {
        FSXProInitializer _initializer;
        ILeftMenuDAActiveDataManagerDataSource _activeManagerDataSource;
        ILeftMenuDASessionDataSource _sessionDataSource;
        ILeftMenuDAAverageDataSource _averageDataSource;
        ILeftMenuDAActionHandler _actionHandler;
        SettingsDataModel _settingsDataModel;
        DataSystem.DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// Until SetHandedness is first called this holds default(ShotDirection), and GetHandedness
        /// returns that value.
        /// </summary>
        BehaviorSubject<ShotDirection> _onHandednessChangeSubject
            = new BehaviorSubject<ShotDirection>(default);
        public IObservable<ShotDirection> OnHandednessChangeObservable =>
            _onHandednessChangeSubject.AsObservable();
        public ShotDirection GetHandedness => _onHandednessChangeSubject.Value;
        
        /// <summary>
        /// Reads the visibility subject's current value, which is true until SetLhmVisibility is
        /// first called.
        /// </summary>
        public bool IsLhmVisible => _onVisibilityChangeSubject.Value;
        
        [Inject]
        private void Inject(
            InjectionCoordinator injectionCoordinator,
            ILeftMenuDASessionDataSource sessionDataSource,
            ILeftMenuDAAverageDataSource averageDataSource,
            DataSystem.DataSystemFacade dataSystemFacade,
            ILeftMenuDAActionHandler actionHandler)
        {
            _sessionDataSource = sessionDataSource;
            _averageDataSource = averageDataSource;
            _actionHandler = actionHandler;
            _dataSystemFacade = dataSystemFacade;
            
            // _initializer stays null until this callback runs, and OnActivePlayerSet relies on it
            // for its fallback.
            injectionCoordinator.Inject<FSXProInitializer>(Injection);
        }
        
        public void SetHandedness(ShotDirection direction) =>
            _onHandednessChangeSubject.OnNext(direction);
       
        /// <summary>
        /// If value1 is not a byte array, textureArray becomes null and a warning is logged. The
        /// null or empty value is still stored and saved as JSON before the logo is chosen. Null or
        /// empty bytes then select the Zaldabex logo on that build and the default logo otherwise.
        /// Any other bytes become a sprite.
        /// </summary>
        private void OnCustomBrandImageSet(object value1, object value2)
        {
            var textureArray = value1 as byte[];
            
            if (textureArray == null)
            {
                Debug.LogWarning("Square byte array is null.");
            }

            _settingsDataModel.imageBranding = textureArray;

            ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
            
            if (textureArray == null || textureArray.Length < 1)
            {
                if(_settingsDataModel.ZaldabexBuild)
                {
                    LogoToUse = Resources.Load<Sprite>(ZaldabexLogoPath);
                    return;
                }
                
                LogoToUse = Resources.Load<Sprite>(FSXLogoPath);
                return;
            }
            this.Log("OnCustomBrandImage set".AsEvent());
                
            LogoToUse = TextureUtils.GetSpriteWithArray(textureArray, Vector2.one);
        }

        const string FSXLogoPath = "Textures/Logos/FSXHawkLogo";
        const string ZaldabexLogoPath = "Textures/Logos/Zaldabex-Icon";

        /// <summary>
        /// A Zaldabex build always uses its own logo, even when custom branding bytes are saved; the
        /// custom-image handler checks the build only when no image is given.
        /// </summary>
        void ResolveLogo()
        {
            if(_settingsDataModel.ZaldabexBuild)
            {
                LogoToUse = Resources.Load<Sprite>(ZaldabexLogoPath);
                return;
            }
            
            if (_settingsDataModel.imageBranding != null && _settingsDataModel.imageBranding.Length != 0)
            {
                LogoToUse = TextureUtils.GetSpriteWithArray(_settingsDataModel.imageBranding, Vector2.one);
                return;
            }
                    
            LogoToUse = Resources.Load<Sprite>(FSXLogoPath);
        }
        /// <summary>
        /// Backing field for LogoToUse. Assigning through the property keeps _onLogoToUserSubject
        /// in step with it.
        /// </summary>
        Sprite _logoToUse;
        public Sprite LogoToUse
        {
            get { return _logoToUse; }
            // Every assignment notifies subscribers, even when the same sprite is set again.
            set
            {
                _logoToUse = value;
                _onLogoToUserSubject.OnNext(value);
            }
        }
        void OnAverageSelected(Zenlanix.UnitDisplay.ShotParameter shotParameter)
        {
            _actionHandler.SetShotParameter(shotParameter);
        }

        /// <summary>
        /// A null player is replaced with the active manager's player before it is published.
        /// </summary>
        void OnActivePlayerSet(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            if (player == null)
                player = _initializer.ActiveManager.ActivePlayer;
            
            _onActivePlayerSetObservable.OnNext(player);
        }
        IObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>>
            ILeftMenuCoordinatorDataSource.OnActivePlayerSetObservable =>
            _onActivePlayerSetObservable.AsObservable();

       
        Subject<SessionViewModel> _onSessionViewModelSubject
            = new Subject<SessionViewModel>();
        IObservable<SessionViewModel>  ILeftMenuCoordinatorDataSource.OnSessionViewModelObservable =>
            _onSessionViewModelSubject.AsObservable();
        Subject<PerformanceSession> _onActiveSessionSetSubject
            = new Subject<PerformanceSession>();

        Subject<global::ShotTree.ShotGroupViewModel> _onActiveShotGroupSetSubject
            = new Subject<global::ShotTree.ShotGroupViewModel>();
        Utils.SObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> _onActivePlayerSetObservable =
            new Utils.SObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>>();
        IObservable<PerformanceSession> ILeftMenuCoordinatorDataSource.OnActiveSessionSetObservable =>
            _onActiveSessionSetSubject.AsObservable();

        IObservable<global::ShotTree.ShotGroupViewModel> ILeftMenuCoordinatorDataSource.OnActiveShotGroupSetObservable =>
            _onActiveShotGroupSetSubject.AsObservable();
        
        Subject<SessionViewModel> _onSessionViewModelRemovedSubject
            = new Subject<SessionViewModel>();
        IObservable<SessionViewModel> ILeftMenuCoordinatorDataSource.OnSessionViewModelRemovedObservable =>
            _onSessionViewModelRemovedSubject.AsObservable();

        Zenlanix.UnitDisplay.ShotParameter ILeftMenuCoordinatorDataSource.GetCurrentShotParameter() =>
            _averageDataSource.GetCurrentShotParameter();
        
        Subject<bool> _onCompareModeToggleSubject
            = new Subject<bool>();
        IObservable<bool> ILeftMenuCoordinatorDataSource.OnCompareModeToggleObservable =>
            _onCompareModeToggleSubject.AsObservable();

        /// <summary>
        /// Seeded with true, so the menu counts as visible before Show or Hide first reports.
        /// </summary>
        BehaviorSubject<bool> _onVisibilityChangeSubject = new BehaviorSubject<bool>(true);
        void ILeftMenuCoordinatorDataSource.SetLhmVisibility(bool isVisible) =>
            _onVisibilityChangeSubject.OnNext(isVisible);
        

        /// <summary>
        /// Holds null until a logo is first assigned through LogoToUse.
        /// </summary>
        BehaviorSubject<Sprite> _onLogoToUserSubject
            = new BehaviorSubject<Sprite>(default);
        public IObservable<Sprite> OnLogoToUseObservable =>
            _onLogoToUserSubject.AsObservable();

        /// <summary>
        /// Reads _settingsDataModel, so it needs that model to be set first.
        /// </summary>
        public bool IsZaldabex => _settingsDataModel.ZaldabexBuild;

        public IObservable<bool> OnVisibilityChangeObservable => _onVisibilityChangeSubject.AsObservable();
    }
}

/*
 * Holds one target practice session's settings in a single TargetModeSessionData and creates a
 * green controller and a shot controller bound to itself. Construction subscribes to the
 * distance-set event and announces practice as active. Dispose(bool) unsubscribes, optionally
 * requests a plain shot group, announces practice as inactive and disposes both controllers.
 * Settings come either from the distance-set event or from a shot group through SetNewDataHolder.
 * In random mode a changed range or radius, or a missing last random distance, draws a new target
 * distance and derived radius and broadcasts them.
 */
using System;
using DataSystem;
using FSXMath;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using Zenlanix.WorldToScreenSpace;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

#nullable enable
namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeManager : IDisposable
    {
        #region Fields

        private ViewDataFactory? _viewDataFactory;
        private DataManager? _dataManager;
        private IServiceLocator? _serviceLocator;
        private EventManager? _eventManager;

        private TargetModeGreenController? _targetModeGreenController;
        private TargetModeShotController? _targetShotController;
        private TargetModeSessionData? _data;
        private DataSystemFacade? _dataSystemFacade;
        /// <summary>
        /// Set only through SetEditMode and read by the initializer through IsEdit to decide
        /// whether the edited shot moves groups.
        /// </summary>
        private bool _isEditing;
        #endregion

        #region Properties

        /// <summary>
        /// These properties return the constructor-assigned fields with null forgiven, so they are
        /// valid only on a constructed manager.
        /// </summary>
        public ViewDataFactory DataFactory
        {
            get => _viewDataFactory!;
            private set => _viewDataFactory = value;
        }

        public DataManager DataManager
        {
            get => _dataManager!;
            private set => _dataManager = value;
        }

        public IServiceLocator ServiceLocator
        {
            get => _serviceLocator!;
            private set => _serviceLocator = value;
        }

        public EventManager EventManager
        {
            get => _eventManager!;
            private set => _eventManager = value;
        }

        public TargetModeGreenController TargetModeGreenController => _targetModeGreenController!;
        public TargetModeShotController ShotController => _targetShotController!;

        public TargetModeSessionData TargetData => _data!;
        
        public bool IsEdit => _isEditing;

        #endregion

        #region Constructors

        public TargetModeManager(IServiceLocator serviceLocatorInstance, ViewDataFactory viewDataFactoryInstance,
            DataManager dataManagerInstance,
            EventManager eventManagerInstance, CamerasController camerasController,
            WorldToScreenSpaceAnchorFactory worldToScreenSpaceAnchorFactory, DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
            _viewDataFactory = viewDataFactoryInstance;
            _dataManager = dataManagerInstance;
            _serviceLocator = serviceLocatorInstance;
            _eventManager = eventManagerInstance;

            // This one instance is kept for the manager's lifetime; updates copy values into it
            // rather than replacing it.
            _data = new TargetModeSessionData();

            // Both controllers receive this manager before the constructor finishes, so the fields
            // and data they may read are assigned above first.
            _targetModeGreenController = new TargetModeGreenController(this, camerasController, worldToScreenSpaceAnchorFactory);
            _targetShotController = new (this, _dataSystemFacade);

            EventManager.GetEvent<OnTargetModeDistanceSet>().objectEvent +=
                SetTargetModeData;
            
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().InvokeBool(true);
            
            Logger.Log("Created Target Mode Manager");
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
        }

        /// <summary>
        /// When calledFromOutsideTargetMode is false (a session end, or a stop from within), it
        /// raises the create-shot-group event with false before the practice-state event. That
        /// makes the initializer build a group without target tags.
        /// </summary>
        public void Dispose(bool calledFromOutsideTargetMode)
        {
            EventManager.GetEvent<OnTargetModeDistanceSet>().objectEvent -= SetTargetModeData;

            if(!calledFromOutsideTargetMode)
                EventManager.Instance.GetEvent<OnTargetModeCreateShotGroup>().InvokeBool(false);

            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().InvokeBool(false);

            _targetModeGreenController!.Dispose();
            _targetShotController!.Dispose();
            
            Logger.Log("Disposed Target Mode Manager");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Draws a distance within the min-to-max range with Unity's float Random.Range and scales
        /// it by the percentage. For example, min 100, max 150 and 10 percent with a draw of 120
        /// give a radius of 12. The green position event gets (distance, radius, 0).
        /// </summary>
        public void UpdateDataForRandomTarget()
        {
            float sizePercentage = _data!.targetRadiusPercentage;

            float newDistance = UnityEngine.Random.Range(_data.minimumTargetDistance, _data.targetDistance);

            float newRadius = (newDistance * sizePercentage) / 100;

            _data.lastRandomDistance = newDistance;
            _data.lastRandomRadius = newRadius;

            EventManager.Instance.InvokeTripleFloat<UpdateGreenPositionEvent>(newDistance, newRadius, 0f);
            
            EventManager.Instance.InvokeFloat<OnTargetModeUpdateRandomTargetPosition>(newDistance);
        }

        /// <summary>
        /// Maps the group's stored target fields onto session data. UpdateDataHolder copies only
        /// the carry, static, distance, radius and percentage fields, so the last random values set
        /// here don't reach the held data, and no new random draw happens.
        /// </summary>
        public void SetNewDataHolder(ShotGroup shotGroup)
        {
            var data = new TargetModeSessionData
            {
                isCarryMode = shotGroup.CarryTargetMode,
                isStaticMode = shotGroup.IsStaticTargetMode,
                lastRandomDistance = shotGroup.LastDistance,
                lastRandomRadius = shotGroup.TargetModeRadius,
                minimumTargetDistance = shotGroup.TargetMinDistance,
                targetDistance = shotGroup.TargetPosition,
                targetRadius = shotGroup.TargetModeRadius,
                targetRadiusPercentage = shotGroup.TargetModeRadiusPercentage
            };

            UpdateDataHolder(data);
        }

        public void SetEditMode(bool isEditing)
        {
            _isEditing = isEditing;
        }

        #endregion

        #region Private Methods            

        /// <summary>
        /// Change detection compares the incoming values with the held data before the update
        /// overwrites them. An object that isn't TargetModeSessionData skips the update, but the
        /// random check below still runs on the held data.
        /// </summary>
        private void SetTargetModeData(object targetModeData)
        {
            TargetModeSessionData? data = targetModeData as TargetModeSessionData;
            bool randomRadiusOrPositionChanged = false;

            if(data != null)
            {
                if (!data.isStaticMode)
                {
                    if (_data!.minimumTargetDistance != data.minimumTargetDistance ||
                        _data.targetDistance != data.targetDistance || _data.targetRadius != data.targetRadius)
                    {
                        randomRadiusOrPositionChanged = true;                        
                    }
                }

                UpdateDataHolder(data);
            }

            // A new random target is drawn in random mode when no last random distance is
            // recorded, or when the range or radius just changed.
            if ((!_data!.isStaticMode
                 && (_data.lastRandomDistance == 0f && _data.lastRandomDistance == 0f)) || randomRadiusOrPositionChanged)
            {
                UpdateDataForRandomTarget();
            } 
        }

        /// <summary>
        /// Copies the settings field by field into the held instance; lastRandomDistance and
        /// lastRandomRadius keep their previous values.
        /// </summary>
        private void UpdateDataHolder(TargetModeSessionData data)
        {
            _data!.isCarryMode = data.isCarryMode;
            _data.isStaticMode = data.isStaticMode;
            _data.minimumTargetDistance = data.minimumTargetDistance;
            _data.targetDistance = data.targetDistance;
            _data.targetRadius = data.targetRadius;
            _data.targetRadiusPercentage = data.targetRadiusPercentage;
        }
        #endregion
    }
}

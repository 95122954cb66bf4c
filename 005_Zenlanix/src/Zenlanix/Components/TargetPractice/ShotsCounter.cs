/*
 * Shows or hides a target-practice shot counter and moves its container as a bottom drag bar
 * moves. Awake records the counter's baseline height and subscribes to shot and target-mode
 * events, and those subscriptions last until OnDestroy. Start sets the first visibility from
 * whether a TargetModeManager exists. Each enable refreshes visibility, raises a delayed distance
 * event and restores the saved drag-bar position. While the world-space-to-screen-space feature
 * flag is set, every visibility path hides the counter.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using UniRx;
using Zenlanix.UnitDisplay;
using Zenlanix.EventSystem;
using Zenlanix.Global;
using Zenlanix.Tools;
using Zenlanix.Extensions;
using Zenlanix.Tools.DateTiles;
using DataSystem;

namespace Zenlanix.Components.TargetPractice
{
    public class ShotsCounter : UnitsSettingResponder
    {
        [SerializeField]
        private GameObject _counterParent;
        [SerializeField]
        private RectTransform _counterParentRect;
        [SerializeField]
        private bool _scaleWithBottomDataTiles;
        [SerializeField]
        private RectTransform _containerRect;
        
        private UnitDisplaySettings _unitModel;
        private bool _isTargetMode;
        private float _baseOffsetCounterParent;
        /// <summary>
        /// Assigned only when _scaleWithBottomDataTiles is set at injection time, so it stays null
        /// otherwise.
        /// </summary>
        private IGenericViewDataTileResizeDataSource _bdtResizeDataSource;

        private const float ScreenUpdateDelay = 0.5f;

        float RectBottomMinPosition = 0f;
        const float RectBottomMin = 470f;
        const float RectBottomMinIOS = 540f;
        const float RectBottomMax = 0f;
        const float MinDragBar = 55f;
        const float MaxDragBar = 100f;
        private DataSystemFacade _dataSystemFacade;

        [Inject]
        void Inject(IGenericViewDataTileResizeDataSource dataSource, DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
            if (_scaleWithBottomDataTiles)
            {
                _bdtResizeDataSource = dataSource;
                // AddTo(this) ends the subscription when this component is destroyed.
                _bdtResizeDataSource.OnDragBarPositionChangedObservable.Subscribe(OnDragBarPositionChanged).AddTo(this); 
            }
        }

        void Start()
        {
            _isTargetMode = ServiceLocator.Instance.TargetModeManager != null;
            HandleTargetChangeState(_isTargetMode);
        }

        void Awake()
        {
            _counterParentRect = _counterParent.GetComponent<RectTransform>();
            // This baseline is captured once, and SetOffsetY adds it to every offset it is given.
            _baseOffsetCounterParent = _counterParentRect.anchoredPosition.y;
            _unitModel = ServiceLocator.Instance.UnitDisplaySettings;

            // These handlers are removed only in OnDestroy, not in OnDisable, so they keep firing
            // while the object is disabled.
            EventManager.Instance.GetEvent<OnSetActiveShot>().simpleEvent += HandleChangeShot;
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().boolEvent += HandleTargetChangeState;
            _unitModel.NotifyUnitSystemChange += RespondToDistanceUnitSystem;

            ExtensionMethods.HandleNullChecks(_counterParentRect);
        }

        void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnSetActiveShot>().simpleEvent -= HandleChangeShot;
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().boolEvent -= HandleTargetChangeState;
            _unitModel.NotifyUnitSystemChange -= RespondToDistanceUnitSystem;
        }

        void OnEnable()
        {
            HandleChangeShot();
            UpdateTargetValue();
            if (_scaleWithBottomDataTiles)
            {
                var startingValue = 0f;
                // With no saved position the value is 0, which is at or below MinDragBar, so the
                // container's bottom offset becomes RectBottomMin (470).
                if (PlayerPrefs.HasKey(PlayerPrefsKeys.DataTileDragBarPosition))
                {
                    startingValue = PlayerPrefs.GetFloat(PlayerPrefsKeys.DataTileDragBarPosition);
                }
                OnDragBarPositionChanged(startingValue);
            }
        }

        public void SetOffsetY(float lowerLeftY)
        {
            if (_counterParentRect == null)
            {
                // Fetched again here in case this runs before Awake has set the field.
                _counterParentRect = _counterParent.GetComponent<RectTransform>();
            }
            // For example, with a baseline of 20 and lowerLeftY of 100, the parent's anchored y
            // becomes 120, and x is kept.
            _counterParentRect.anchoredPosition = new Vector2(_counterParentRect.anchoredPosition.x, lowerLeftY + _baseOffsetCounterParent);
        }

        /// <summary>
        /// When enabling, there is a delay so the distance units doesn't get overwritten by ConfigureDistanceUnits
        /// </summary>
        void UpdateTargetValue()
        {
            StartCoroutine(UpdateTargetValueWithDelay());
        }

        IEnumerator UpdateTargetValueWithDelay()
        {
            // If the GameObject is deactivated during this wait, Unity stops the coroutine and the
            // event is never raised.
            yield return new WaitForSeconds(ScreenUpdateDelay);
            EventManager.Instance.InvokeInt<OnTargetModeDistanceSet>(0);
        }

        void HandleTargetChangeState(bool state)
        {
            if(!FeatureFlagController.UseWorldSpaceToScreenSpaceFeatureFlag)
            {
                _counterParent?.SetActive(state);
                _isTargetMode = state;
            }
            else
            {
                _counterParent?.SetActive(false);
                _isTargetMode = false;
            }
        }

        void HandleChangeShot()
        {
            if(!FeatureFlagController.UseWorldSpaceToScreenSpaceFeatureFlag)
            {
                var serviceLocator = ServiceLocator.Instance;
                var activeShot = _dataSystemFacade.GetActiveShot();

                // The counter is shown only when a TargetModeManager exists and either there is no
                // active shot or the active shot uses target practice.
                if (serviceLocator.TargetModeManager == null || (activeShot != null && !activeShot.UsesTargetPractice))
                {
                    _counterParent?.SetActive(false);
                    return;
                }
                _counterParent?.SetActive(true);
            }
            else
            {
                _counterParent?.SetActive(false);
            }
        }

        void OnDragBarPositionChanged(float value)
        {
            var rectMin = RectBottomMin;
            var lowerLeftDestinationValue = 0f;

            // Maps the drag-bar value linearly from the range 55 to 100 onto a bottom offset from
            // 470 down to 0, clamping at both ends. For example, a value of 77.5 gives a fraction
            // of 22.5/45 = 0.5, so the offset is (0 - 470) * 0.5 + 470 = 235.
            if(value <= MinDragBar) 
            {
                lowerLeftDestinationValue = rectMin;
            }
            else if (value >= MaxDragBar)
            {
                lowerLeftDestinationValue = RectBottomMax;
            }
            else
            {
                lowerLeftDestinationValue = ((RectBottomMax - rectMin)) * ((value - MinDragBar) / (MaxDragBar - MinDragBar)) + rectMin;
            }

            // offsetMin is a struct copy, so it is edited and then assigned back to take effect.
            var min = _containerRect.offsetMin;
            min.y = lowerLeftDestinationValue;
            _containerRect.offsetMin = min;
        }
    }
}

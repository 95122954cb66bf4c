/*
 * Binds the isometric view's camera buttons and five overlay toggles to a saved isometric
 * configuration. Awake checks every serialized control and throws if one is unassigned. Initialize
 * then wires the controls and calls SetUpDataModel, which casts the inherited save model, fetches
 * its IsoConfig and copies the saved flags onto the toggles. After that, each toggle change
 * updates one flag on the cached config and writes the whole model as JSON. The camera buttons
 * only broadcast an event and save nothing.
 */
using System;
using Zenlanix.EventSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Saving.Components
{
    public class IsoConfigDataModelComponent : SaveDataModelComponent
    {
        [Header(("Camera Buttons"))]
        [SerializeField]
        private Button nextCameraButton;
        [SerializeField]
        private Button prevCameraButton;

        [Header(("Overlay Buttons"))]
        [SerializeField]
        private Toggle toggleDispersion;
        [SerializeField]
        private Toggle toggleApexGrid;
        [SerializeField]
        private Toggle toggleDistance;
        [SerializeField]
        private Toggle toggleOffline;
        [SerializeField]
        private Toggle toggleCurve;

        private IsoConfigDataModel isoConfigDataModel;
        private IsoConfig isoConfig;
        private bool isInited;

        /// <summary>
        /// The null checks run before Initialize, so a missing reference fails here with the
        /// field's name rather than later inside a listener.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (!nextCameraButton)
            {
                throw new NullReferenceException("nextCameraButton was null on Awake!");
            }

            if (!prevCameraButton)
            {
                throw new NullReferenceException("prevCameraButton was null on Awake!");
            }

            if (!toggleDispersion)
            {
                throw new NullReferenceException("toggleDispersion was null on Awake!");
            }

            if (!toggleApexGrid)
            {
                throw new NullReferenceException("toggleApexGrid was null on Awake!");
            }

            if (!toggleDistance)
            {
                throw new NullReferenceException("toggleDistance was null on Awake!");
            }

            if (!toggleOffline)
            {
                throw new NullReferenceException("toggleOffline was null on Awake!");
            }

            if (!toggleCurve)
            {
                throw new NullReferenceException("toggleCurve was null on Awake!");
            }

            Initialize();
        }

        /// <summary>
        /// The guard keys off isoConfigDataModel, which only SetUpDataModel assigns; while it is
        /// still null, each call adds the button and toggle listeners again.
        /// </summary>
        public override void Initialize()
        {
            if (isoConfigDataModel != null)
            {
                return;
            }

            //Button Events
            nextCameraButton.onClick.AddListener(() => ChangeIsoCameraAngle(true));
            prevCameraButton.onClick.AddListener(() => ChangeIsoCameraAngle(false));

            // Each toggle is wrapped as an observable of its bool value. ObserveOnMainThread
            // delivers the handler on Unity's main thread, and AddTo(this) ties the subscription's
            // lifetime to this component's GameObject.
            Observable.FromEvent<bool>(
                    handler => toggleDispersion.onValueChanged.AddListener(value => handler(value)),
                    handler => toggleDispersion.onValueChanged.RemoveListener(value => handler(value)))
                .ObserveOnMainThread().Subscribe(HandleOnToggleDispersion).AddTo(this);
            Observable.FromEvent<bool>(
                    handler => toggleApexGrid.onValueChanged.AddListener(value => handler(value)),
                    handler => toggleApexGrid.onValueChanged.RemoveListener(value => handler(value)))
                .ObserveOnMainThread().Subscribe(HandleOnToggleApexGrid).AddTo(this);
            Observable.FromEvent<bool>(
                    handler => toggleDistance.onValueChanged.AddListener(value => handler(value)),
                    handler => toggleDistance.onValueChanged.RemoveListener(value => handler(value)))
                .ObserveOnMainThread().Subscribe(HandleOnToggleDistance).AddTo(this);
            Observable.FromEvent<bool>(
                    handler => toggleOffline.onValueChanged.AddListener(value => handler(value)),
                    handler => toggleOffline.onValueChanged.RemoveListener(value => handler(value)))
                .ObserveOnMainThread().Subscribe(HandleOnToggleOffline).AddTo(this);
            Observable.FromEvent<bool>(
                    handler => toggleCurve.onValueChanged.AddListener(value => handler(value)),
                    handler => toggleCurve.onValueChanged.RemoveListener(value => handler(value)))
                .ObserveOnMainThread().Subscribe(HandleOnToggleCurve).AddTo(this);

            // This runs after the subscriptions, so the isOn assignments in SetUpDataModel also
            // reach the handlers when they change a toggle's value.
            SetUpDataModel();
        }

        private void SetUpDataModel()
        {
            if (isInited)
            {
                return;
            }

            try
            {
                // The inherited model is fetched only when the base has not already supplied one.
                if (saveDataModel == null)
                {
                    TryGetSaveDataModel();
                }

                // If the cast fails, isoConfigDataModel is null and the next line throws; the
                // catch logs it, and the toggles keep their scene values.
                isoConfigDataModel = saveDataModel as IsoConfigDataModel;
                isoConfig = isoConfigDataModel.GetIsoConfig("");

                // The toggles are assigned only after isoConfig is set, because a changed toggle
                // value reaches handlers that write into isoConfig.
                toggleDispersion.isOn = isoConfig.dispersion;
                toggleApexGrid.isOn = isoConfig.apexGrid;
                toggleDistance.isOn = isoConfig.distance;
                toggleOffline.isOn = isoConfig.offline;
                toggleCurve.isOn = isoConfig.curve;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Each overlay handler follows the same pattern: set one flag on the cached isoConfig,
        /// then persist the entire isoConfigDataModel, so every click causes a full JSON write.
        /// </summary>
        private void HandleOnToggleDispersion(bool value)
        {
            isoConfig.dispersion = value;
            ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
        }

        private void HandleOnToggleApexGrid(bool value)
        {
            isoConfig.apexGrid = value;
            ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
        }

        private void HandleOnToggleDistance(bool value)
        {
            isoConfig.distance = value;
            ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
        }

        private void HandleOnToggleOffline(bool value)
        {
            isoConfig.offline = value;
            ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
        }

        private void HandleOnToggleCurve(bool value)
        {
            isoConfig.curve = value;
            ServiceLocator.Instance.SaveLibrary.WriteJson(isoConfigDataModel);
        }

        /// <summary>
        /// This only raises OnIsometricCameraChangedEvent with the direction; the camera angle is
        /// not part of the saved config here.
        /// </summary>
        private void ChangeIsoCameraAngle(bool forward)
        {
            EventManager.Instance.InvokeBool<OnIsometricCameraChangedEvent>(forward);
        }
    }
}

/*
 * Shows either the metric or the yard grid, together with its planes, to match the distance unit
 * system. Awake applies the unit stored in the saved settings, then follows later changes through
 * the UnitDisplaySettings event until OnDestroy unsubscribes. Both paths end in SetGridType.
 */
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine;

namespace Zenlanix.Grid
{
    public class SetGridTypeComponent : MonoBehaviour
    {
        [SerializeField] private GameObject meretsGrig;
        [SerializeField] private GameObject yardsGrig;
        [SerializeField] private GameObject meretsGrigPlanes;
        [SerializeField] private GameObject yardsGrigPlanes;

        private void Awake()
        {
            Init();
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += SetGridType;
        }
        
        private void Init()
        {
            // These checks only log a message; they do not stop the lookup below.
            if (ServiceLocator.Instance == null)
            {
                Debug.LogError($"SetGridTypeComponent 1.1 ServiceLocator == null");
            }

            if (ServiceLocator.Instance != null
                && ServiceLocator.Instance.SaveLibrary == null)
            {
                Debug.LogError($"SetGridTypeComponent 1.2 ServiceLocator != null but SaveLibrary is null");
            }

            // The as-cast yields null if the stored model is not a SettingsDataModel.
            var gameSettings =
                ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as
                    Zenlanix.Saving.SettingsDataModel;
            SetGridType(gameSettings.distanceUnitsOfMeasurement);
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= SetGridType;
        }

        public void SetGridType(Zenlanix.UnitDisplay.UnitSystem unitType)
        {
            // Observable.Create runs its body on subscription, and SubscribeOnMainThread moves
            // that subscription onto Unity's main thread, where SetActive has to be called. The
            // bare Subscribe only starts it. Any value other than Imperial selects the metric
            // objects.
            Observable.Create<Unit>(observer =>
                {
                    if (unitType == UnitSystem.Imperial)
                    {
                        meretsGrig.SetActive(false);
                        yardsGrig.SetActive(true);
                        meretsGrigPlanes.SetActive(false);
                        yardsGrigPlanes.SetActive(true);
                    }
                    else
                    {
                        meretsGrig.SetActive(true);
                        yardsGrig.SetActive(false);
                        meretsGrigPlanes.SetActive(true);
                        yardsGrigPlanes.SetActive(false);
                    }


                    observer.OnCompleted();
                    return Disposable.Empty;
                })
                .SubscribeOnMainThread()
                .Subscribe();
        }
    }
}

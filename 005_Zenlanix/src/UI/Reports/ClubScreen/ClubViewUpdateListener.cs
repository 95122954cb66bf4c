/*
 * Base class for the club report views. Awake runs the subclass null check. OnEnable subscribes to
 * OnClubConfigChanged and loads the saved club config, so a view that is shown later still matches
 * it, and OnDisable unsubscribes. Subclasses only map the stored config onto their objects in
 * UpdateView.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using UI.Reports.ClubScreen;
using UnityEngine;

namespace UI.Reports.ClubScreen{
    public abstract class ClubViewUpdateListener : MonoBehaviour {
        protected ClubConfig _clubConfig;

        protected abstract void UpdateView();
        protected abstract void CheckNullReferences();

        private void Awake() {
            CheckNullReferences();
        }

        private void OnEnable() {
            var clubConfigEvent = EventManager.Instance.GetEvent<OnClubConfigChanged>();
            clubConfigEvent.objectEvent += OnClubViewChanged;
            ReproduceState();
        }

        private void OnDisable() {
            var clubConfigEvent = EventManager.Instance.GetEvent<OnClubConfigChanged>();
            clubConfigEvent.objectEvent -= OnClubViewChanged;
        }

        private void ReproduceState() {
            var configData = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.ClubConfig) as ClubConfigDataModel;
            _clubConfig = configData.GetClubConfig("");
            UpdateView();
        }

        private void OnClubViewChanged(object obj) {
            // A payload that is not a ClubConfigDataModel becomes null and is ignored, so the
            // current view stays unchanged.
            var dataModel = obj as ClubConfigDataModel;
            if (dataModel != null) {
                _clubConfig = dataModel.GetClubConfig("");
                UpdateView();
            }
        }
    }
}

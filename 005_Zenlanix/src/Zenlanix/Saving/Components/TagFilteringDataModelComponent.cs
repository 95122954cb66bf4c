/*
 * Links the recent and starred filter toggles to two flags in the inherited settings model. Awake
 * throws if either toggle is unassigned. OnEnable adds the listeners, casts the model and copies
 * the saved flags onto the toggles, and OnDisable removes the listeners again. Each toggle change
 * sets its flag and writes the settings model as JSON, logging any failure.
 */
using System;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Saving.Components
{
    public class TagFilteringDataModelComponent : SaveDataModelComponent
    {
        [SerializeField]
        private Toggle toggleFilterByRecent;

        [SerializeField]
        private Toggle toggleFilterByStarred;

        private SettingsDataModel settingsDataModel;

        protected override void Awake()
        {
            base.Awake();

            if (!toggleFilterByRecent)
            {
                throw new NullReferenceException("toggleFilterByRecent was null on Awake!");
            }

            if (!toggleFilterByStarred)
            {
                throw new NullReferenceException("toggleFilterByStarred was null on Awake!");
            }
        }

        private void OnEnable()
        {
            // Listeners are added before isOn is assigned, so a loaded value that differs from the
            // toggle's current state fires the handler, which writes that same value back.
            toggleFilterByRecent.onValueChanged.AddListener(HandleOnToggleFilterByRecent);
            toggleFilterByStarred.onValueChanged.AddListener(HandleOnToggleFilterByStarred);

            try
            {
                // This uses the inherited saveDataModel as it stands; if the cast yields null, the
                // catch logs the error and the toggles keep their current values.
                settingsDataModel = saveDataModel as SettingsDataModel;

                toggleFilterByRecent.isOn = settingsDataModel.filterByRecent;
                toggleFilterByStarred.isOn = settingsDataModel.filterByStarred;
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }
        }

        private void OnDisable()
        {
            toggleFilterByRecent.onValueChanged.RemoveListener(HandleOnToggleFilterByRecent);
            toggleFilterByStarred.onValueChanged.RemoveListener(HandleOnToggleFilterByStarred);
        }

        private void HandleOnToggleFilterByRecent(bool value)
        {
            try
            {
                settingsDataModel.filterByRecent = value;
                ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }
        }

        private void HandleOnToggleFilterByStarred(bool value)
        {
            try
            {
                settingsDataModel.filterByStarred = value;
                ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }
        }
    }
}

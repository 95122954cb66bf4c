/*
 * Binds one toggle to the setting that allows creating new tags during selection, and lets it be
 * reset. Initialize, run from Awake, loads the settings model by its guid, adds the listener and
 * shows the saved value. Each change saves the model and raises OnToggleAddButtonEvent.
 */
using System;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Saving.Components
{
    public class TagSaveDataModelComponent : ResettableSetting
    {
        [SerializeField]
        private Toggle toggleAllowCreationOfTags;

        private SettingsDataModel settingsDataModel;

        private bool isInited;

        private void Awake()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            toggleAllowCreationOfTags.onValueChanged.RemoveListener(HandleOnToggleAllowCreationTags);
        }

        private void Initialize()
        {
            if (isInited)
            {
                return;
            }

            if (!toggleAllowCreationOfTags)
            {
                throw new NullReferenceException("toggleAllowCreationOfTags was null on Awake!");
            }

            try
            {
                var saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
                settingsDataModel = saveDataModel as SettingsDataModel;

                toggleAllowCreationOfTags.onValueChanged.AddListener(HandleOnToggleAllowCreationTags);
                // The listener is already attached, so a saved value that differs from the
                // toggle's state goes through the handler and is written back.
                toggleAllowCreationOfTags.isOn = settingsDataModel.allowCreationOfNewTagsDuringSelection;
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }

            // This is set even when loading threw, so Initialize never runs a second time.
            isInited = true;
        }

        private void HandleOnToggleAllowCreationTags(bool value)
        {
            try
            {
                settingsDataModel.allowCreationOfNewTagsDuringSelection = value;
                ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
                EventManager.Instance.Invoke<OnToggleAddButtonEvent>();
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }
        }

        /// <summary>
        /// Reset goes through isOn, so when the value changes, the listener saves true and raises
        /// the event.
        /// </summary>
        public override void Reset()
        {
            toggleAllowCreationOfTags.isOn = true;
        }
    }
}

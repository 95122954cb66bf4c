/*
 * Binds four club sub-view toggles (top, side, spin, impact) to a saved ClubConfig. For each
 * toggle it shows or hides the matching settings panel and recolours its title. Awake attaches the
 * toggle listeners and then loads the config, pushing its flags into the toggles; OnEnable
 * repaints titles and panels from the loaded config. Each toggle change updates the config, writes
 * the whole data model through the save library, and then broadcasts it to OnClubViewChanged
 * subscribers and as an OnClubConfigChanged event.
 */
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenlanix.Tools;
using Logger = Zenlanix.Tools.Logger;
using System;
using Zenlanix.EventSystem;

namespace Zenlanix.Saving.Components
{
    public class ClubConfigDataModelComponent : SaveDataModelComponent
    {
        [SerializeField]
        private Toggle topViewToggle;

        [SerializeField]
        private Toggle sideViewToggle;

        [SerializeField]
        private Toggle spinViewToggle;

        [SerializeField]
        private Toggle impactViewToggle;

        [SerializeField]
        public GameObject topSettings;
        [SerializeField]
        public GameObject sideSettings;
        [SerializeField]
        public GameObject spinSettings;
        [SerializeField]
        public GameObject impactSettings;

        /// <summary>
        /// Both stay null until SetUpClubDataModel gets that far; clubConfig is what GetClubConfig
        /// returned, and it is the object the toggle handlers edit before the model is written.
        /// </summary>
        private ClubConfigDataModel clubConfigDataModel;
        private ClubConfig clubConfig;

        [Header("Club Settings Titles")]
        [SerializeField]
        private TMP_Text topTitle;
        [SerializeField]
        private TMP_Text sideTitle;
        /// <summary>
        /// Title for the impact sub-view; SetBaseState and HandleOnClubViewSelected both colour it
        /// from the Impact flag.
        /// </summary>
        [SerializeField]
        private TMP_Text faceTitle;
        [SerializeField]
        private TMP_Text spinTitle;

        private const string TitleColor = "#CBDAE1";

        /// <summary>
        /// Raised with the whole data model, not just the flag that changed, each time
        /// UpdateClubViews runs.
        /// </summary>
        public delegate void ClubViewChanged(ClubConfigDataModel clubConfig);
        public event ClubViewChanged OnClubViewChanged;

        protected override void Awake()
        {
            base.Awake();
            // Each listener ignores the event argument and rereads the toggle's isOn. Listeners
            // are attached before Initialize, so when SetUpClubDataModel assigns isOn and the
            // value actually changes, the handler runs, saves and broadcasts.
            topViewToggle.onValueChanged.AddListener((a) => { HandleOnClubViewSelected(topViewToggle.isOn, ClubSubView.Top); });
            sideViewToggle.onValueChanged.AddListener((a) => { HandleOnClubViewSelected(sideViewToggle.isOn, ClubSubView.Side); });
            spinViewToggle.onValueChanged.AddListener((a) => { HandleOnClubViewSelected(spinViewToggle.isOn, ClubSubView.Spin); });
            impactViewToggle.onValueChanged.AddListener((a) => { HandleOnClubViewSelected(impactViewToggle.isOn, ClubSubView.Impact); });

            Initialize();
        }

        private void OnEnable()
        {
            // Unity calls Awake before OnEnable, so on first activation the config is already
            // loaded; each later enable re-syncs titles and panels with the stored flags.
            SetBaseState();
        }

        public override void Initialize()
        {
            SetUpClubDataModel();
        }

        private void SetUpClubDataModel()
        {
            if (clubConfigDataModel != null)
            {
                return;
            }
            try
            {
                if (saveDataModel == null)
                {
                    TryGetSaveDataModel();
                }
                // If the save model is not a ClubConfigDataModel, the cast gives null and the next
                // line throws. The catch only logs, so clubConfigDataModel stays null and a later
                // Initialize call tries again.
                clubConfigDataModel = saveDataModel as ClubConfigDataModel;
                clubConfig = clubConfigDataModel.GetClubConfig();
                // Broadcasts the loaded model before the toggles are set. Any isOn assignment
                // below that changes a toggle then runs HandleOnClubViewSelected, which saves and
                // broadcasts again.
                UpdateClubViews();
                topViewToggle.isOn = clubConfig.Top;
                sideViewToggle.isOn = clubConfig.Side;
                spinViewToggle.isOn = clubConfig.Spin;
                impactViewToggle.isOn = clubConfig.Impact;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
            }
        }

        private void UpdateTitleColor(TMP_Text title, bool selected)
        {
            // Selected titles are white on the dark theme and black on any other theme; unselected
            // titles use the TitleColor hex parsed into color.
            Color color = Color.white;
            if (selected)
            {
                title.color = ServiceLocator.Instance.ColorChangeController.CheckTheme<ColorChangeSystem.ColorThemes.DarkColorTheme>() ? Color.white : Color.black;
            }
            else
            {
                ColorUtility.TryParseHtmlString(TitleColor, out color);
                title.color = color;
            }
        }

        private void SetBaseState()
        {
            // Does nothing before a config is loaded, so an enable after a failed load leaves
            // titles and panels in their scene state.
            if (clubConfig != null)
            {
                UpdateTitleColor(topTitle, clubConfig.Top);
                UpdateTitleColor(sideTitle, clubConfig.Side);
                UpdateTitleColor(spinTitle, clubConfig.Spin);
                UpdateTitleColor(faceTitle, clubConfig.Impact);
                topSettings.SetActive(clubConfig.Top);
                sideSettings.SetActive(clubConfig.Side);
                spinSettings.SetActive(clubConfig.Spin);
                impactSettings.SetActive(clubConfig.Impact);
            }
        }

        /// <summary>
        /// Requires clubConfig to be loaded. Applies one toggle's state to its title, config flag
        /// and panel; any ClubSubView value other than the four handled here turns all four views
        /// on. In every case the model is saved first and broadcast second, so listeners are
        /// notified only after the write has been requested.
        /// </summary>
        private void HandleOnClubViewSelected(bool selected, ClubSubView view)
        {
            switch (view)
            {
                case ClubSubView.Top:
                    UpdateTitleColor(topTitle, selected);
                    clubConfig.Top = selected;
                    topSettings.SetActive(selected);
                    break;
                case ClubSubView.Side:
                    UpdateTitleColor(sideTitle, selected);
                    clubConfig.Side = selected;
                    sideSettings.SetActive(selected);
                    break;
                case ClubSubView.Spin:
                    UpdateTitleColor(spinTitle, selected);
                    clubConfig.Spin = selected;
                    spinSettings.SetActive(selected);
                    break;
                case ClubSubView.Impact:
                    UpdateTitleColor(faceTitle, selected);
                    clubConfig.Impact = selected;
                    impactSettings.SetActive(selected);
                    break;
                default:
                    topSettings.SetActive(true);
                    sideSettings.SetActive(true);
                    spinSettings.SetActive(true);
                    impactSettings.SetActive(true);
                    clubConfig.Top = true;
                    clubConfig.Side = true;
                    clubConfig.Spin = true;
                    clubConfig.Impact = true;
                    UpdateTitleColor(topTitle, true);
                    UpdateTitleColor(sideTitle, true);
                    UpdateTitleColor(spinTitle, true);
                    UpdateTitleColor(faceTitle, true);
                    break;
            }
            ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
            UpdateClubViews();
        }

        /// <summary>
        /// Fires the local C# event first and then the global EventManager; both get the same model
        /// reference, which is null if loading failed.
        /// </summary>
        public void UpdateClubViews()
        {
            OnClubViewChanged?.Invoke(clubConfigDataModel);
            EventManager.Instance.InvokeObject<OnClubConfigChanged>(clubConfigDataModel);
        }

        public ClubConfigDataModel GetClubDataModel()
        {
            return clubConfigDataModel;
        }

        public ClubConfig ClubConfig => clubConfig;
    }
}

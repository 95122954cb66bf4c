/*
 * Drives the licence-agreement screen: it shows the EULA popup, then looks for a marker entry in a
 * text file under the application's data folder. If the marker is missing, a feature flag chooses
 * the new or the old agreement panel, and that panel's agree and disagree buttons are wired up.
 * Agreeing writes the marker and opens the licensing page, and disagreeing raises the quit-game
 * event. A marker that is already present skips straight to licensing. The universal header is set
 * to the licensing layout with an exit dropdown on Awake and in Initialize.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.UI
{
    public class EulaScreenComponent : HeaderDisplayerComponent
    {
        [SerializeField]
        private Button _agreeButton;
        [SerializeField]
        private Button _disagreeButton;
        [SerializeField]
        private GameObject _eulaPanel;

        [SerializeField]
        private Button _agreeButtonOld;
        [SerializeField]
        private Button _disagreeButtonOld;
        [SerializeField]
        private GameObject _eulaPanelOld;

        /// <summary>
        /// The path is Application.dataPath with "/eula.txt" appended.
        /// </summary>
        private string UninstallTokenPath => Application.dataPath + EulaPath;

        private const string EulaPath = "/eula.txt";
        private const string EulaAccepted = "eulaaccepted";
        private IUiManager _uiManager;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            SetupHeaderForPage();
        }

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Unity calls OnEnable before Start, so the cover popup and page display happen before
        /// Initialize shows the EULA page; this also repeats on every re-enable, while Initialize
        /// runs once.
        /// </summary>
        private void OnEnable()
        {
            _uiManager.ShowPopup<CoverScreenDisplay2Page>();
            HandlePageDisplay();
        }

        private void Initialize()
        {
            _uiManager.ShowPopup<EulaPage>();
            SetupHeaderForPage();
            _uiManager.HidePopup<MainMenuPage>();

            // Set to -1 on every Initialize, whether or not the agreement was already accepted.
            PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, -1);

            if (!TextEntryWriter.EntryExists(UninstallTokenPath, EulaAccepted))
            {
                // Only when the agreement is not yet accepted is the LogOut pref set to 1, through
                // PlayerPrefs directly rather than the async wrapper.
                PlayerPrefs.SetInt(PlayerPrefUtils.Pref.LogOut.ToString(), 1);

                if (FeatureFlagController.UseFirstTimeUserWorkflow)
                {
                    _eulaPanel.SetActive(true);
                    _eulaPanelOld.SetActive(false);

                    // Only the visible panel's buttons are subscribed, and the subscriptions end
                    // with this component through AddTo(this).
                    _agreeButton.OnClickAsObservable().Subscribe(_ => AgreePressed()).AddTo(this);
                    _disagreeButton.OnClickAsObservable().Subscribe(_ => DisagreePressed()).AddTo(this);
                }
                else
                {
                    _eulaPanelOld.SetActive(true);
                    _eulaPanel.SetActive(false);

                    _agreeButtonOld.OnClickAsObservable().Subscribe(_ => AgreePressed()).AddTo(this);
                    _disagreeButtonOld.OnClickAsObservable().Subscribe(_ => DisagreePressed()).AddTo(this);
                }
            }
            else
            {
                EnableLoginMenu();
            }

            SetupHeaderForPage();
        }

        private void AgreePressed()
        {
            // Writes the marker that Initialize checks for, so later runs skip the panel.
            TextEntryWriter.WriteText(UninstallTokenPath, EulaAccepted);
            EnableLoginMenu();
        }

        private void DisagreePressed()
        {
            // Quitting is left to whatever handles the event.
            EventManager.Instance.Invoke<OnQuitGameEvent>();
        }

        private void EnableLoginMenu()
        {
            _uiManager.HidePopup<EulaPage>();
            _uiManager.ShowPopup<LicensingPage>();
        }

        protected override void SetupHeaderForPage()
        {
            _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>()
                .UpdateHeaderComponents(UniversalHeaderComponent.HeaderLayoutType.Licensing, DropDownPanel.DropdownType.Exit);
        }
    }
}

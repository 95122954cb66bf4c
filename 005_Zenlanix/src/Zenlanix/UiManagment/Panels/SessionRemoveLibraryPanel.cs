/*
 * Builds and drives one session row in the session removal list. The constructor instantiates the
 * prefab under the given parent, looks up its texts and toggle by fixed paths, and applies colors.
 * SetData fills the texts from a NetworkingSessionModel and caches the token and session Guid,
 * which callers read back together with CheckIsSelected. The toggle listener keeps the Load and
 * Unload labels in step with the selection, and Dispose removes that listener and destroys the
 * instance.
 */
using System;
using Zenlanix.ColorChangeSystem;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Networking.Data;

namespace Zenlanix.UiManagment.Panels
{
    public class SessionRemoveLibraryPanel : IDisposable
    {
        /// <summary>
        /// Assigned only by SetData; null until SetData is called.
        /// </summary>
        public string authTokenCache { get; private set; }
        public string sessionIdCache { get; private set; }
        private GameObject panel;
        private TMP_Text createText;
        private TMP_Text endText;
        private TMP_Text totalShots;
        private TMP_Text sessionName;
        private TMP_Text appModuleName;
        private TMP_Text commentText;
        private Toggle selectedToggle;

        private GameObject selectText;
        private GameObject deselectText;

        public SessionRemoveLibraryPanel(GameObject prefab, Transform parent)
        {
            panel = UnityEngine.Object.Instantiate(prefab, parent);
            // Every path is relative to the prefab root and must exist, because each lookup chains
            // straight into GetComponent.
            createText = panel.transform.Find("Parent-Layout/Text-Created").GetComponent<TMP_Text>();
            endText = panel.transform.Find("Parent-Layout/Text-Ended").GetComponent<TMP_Text>();
            totalShots = panel.transform.Find("Parent-Layout/Text-TotalShots").GetComponent<TMP_Text>();
            sessionName = panel.transform.Find("Parent-Layout/Text-Name").GetComponent<TMP_Text>();
            appModuleName = panel.transform.Find("Parent-Layout/Text-ModuleName").GetComponent<TMP_Text>();
            commentText = panel.transform.Find("Parent-Layout/Text-Comment").GetComponent<TMP_Text>();
            selectedToggle = panel.transform.Find("Parent-Layout/Toggle-Selected").GetComponent<Toggle>();
            selectedToggle.onValueChanged.AddListener(x => SelectDeselectItem(x));

            selectText = selectedToggle.transform.Find("Background/Text-Load").gameObject;
            deselectText = selectedToggle.transform.Find("Background/Checkmark/Text-Unload").gameObject;

            //Initialization
            selectedToggle.isOn = false;
            // Setting isOn to the value it already has does not raise onValueChanged, so the
            // handler is called directly to set the labels.
            SelectDeselectItem(false);
            SetColors();
        }

        public void Dispose()
        {
            // Uses Unity's null comparison, so a panel that has already been destroyed is skipped.
            if (panel != null)
            {
                selectedToggle.onValueChanged.RemoveAllListeners();
                UnityEngine.Object.Destroy(panel);
            }
        }

        /// <summary>
        /// Colors are looked up under the SessionRemoveLibraryPage key, not this class. The prefab
        /// root must carry an Image, and the toggle labels are not recolored here.
        /// </summary>
        public void SetColors()
        {
            Color panelBackgroundColor = ServiceLocator.Instance.ColorChangeController
                    .GetColor<SessionRemoveLibraryPage>(ContentTypes.backBackground);
            Color simpleTextColor = ServiceLocator.Instance.ColorChangeController
                    .GetColor<SessionRemoveLibraryPage>(ContentTypes.simpleText);
            panel.GetComponent<Image>().color = panelBackgroundColor;
            createText.color = simpleTextColor;
            endText.color = simpleTextColor;
            totalShots.color = simpleTextColor;
            sessionName.color = simpleTextColor;
            appModuleName.color = simpleTextColor;
            commentText.color = simpleTextColor;
        }

        /// <summary>
        /// Resets the row to unselected, which raises onValueChanged and swaps the labels back only
        /// if the row was selected before.
        /// </summary>
        public void SetData(NetworkingSessionModel networkingSessionModel, string token)
        {
            createText.text = networkingSessionModel.Created.ToString();
            endText.text = networkingSessionModel.Ended.ToString();
            totalShots.text = networkingSessionModel.ShotsPlayedCount.ToString();
            sessionName.text = networkingSessionModel.Name.ToString();
            appModuleName.text = networkingSessionModel.AppModuleName.ToString();
            commentText.text = networkingSessionModel.Comment.ToString();
            //Initialization
            selectedToggle.isOn = false;
            this.authTokenCache = token;
            this.sessionIdCache = networkingSessionModel.Guid;
        }

        public bool CheckIsSelected()
        {
            return selectedToggle.isOn;
        }

        /// <summary>
        /// Shows the Load label when unselected and the Unload label when selected, and sets the
        /// Unload text's alpha to 1 or 0 to match. The color is read, changed and written back
        /// because Color is a struct.
        /// </summary>
        public void SelectDeselectItem(bool itemSelection)
        {
            selectText.SetActive(!itemSelection);
            deselectText.SetActive(itemSelection);
            Color deselectColor = deselectText.GetComponent<TMP_Text>().color;
            deselectColor.a = itemSelection ? 1 : 0;
            deselectText.GetComponent<TMP_Text>().color = deselectColor;
        }

    }
}

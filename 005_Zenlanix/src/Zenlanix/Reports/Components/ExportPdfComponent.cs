/*
 * Shows a panel reading "PDF Exported to: " plus a file name, then hides it after a delay of five
 * seconds by default. The timing is done by a coroutine that toggles the whole panel GameObject.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Zenlanix.Reports.Components
{
    public class ExportPdfComponent : MonoBehaviour
    {
        [SerializeField] private GameObject exportTextPanel;
        [SerializeField] private TMP_Text exportText;

        private const string ExportText = "PDF Exported to: ";
        
        public void ShowExportPopup(string fileName)
        {
        }

        /// <summary>
        /// Enables the panel before writing the text, waits timeToDisplay seconds, then disables
        /// the panel again.
        /// </summary>
        private IEnumerator ShowExportPopupTimed(string fileName, float timeToDisplay = 5.0f)
        {
            EnableExportPanel(true);
            exportText.text = ExportText + fileName;
            
            yield return new WaitForSeconds(timeToDisplay);
            
            EnableExportPanel(false);
        }

        private void EnableExportPanel(bool enabled)
        {
            exportTextPanel.SetActive(enabled);
        }
    }
}

/*
 * Writes a version label in Start from the runtime platform name and the application version.
 */
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class BuildVersionComponent : MonoBehaviour
    {
        [SerializeField] private TMP_Text _versionText;

        void Awake()
        {
            ExtensionMethods.HandleNullChecks(_versionText);
        }

        void Start()
        {
            _versionText.text = "FSX Pro: " + ClearPlatform(Application.platform.ToString()) + " " + Application.version;
        }

        private string ClearPlatform(string runtimePlatform)
        {
            // Strips "Player" and "Editor" from the platform name; for example WindowsPlayer
            // becomes Windows and OSXEditor becomes OSX.
            return runtimePlatform.Replace("Player", "").Replace("Editor", "");
        }
    }
}

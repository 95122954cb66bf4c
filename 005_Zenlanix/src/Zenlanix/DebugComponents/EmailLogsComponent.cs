/*
 * A button that, only in debug builds, asks the core service locator's SDK data source to send
 * device logs when clicked; the click listener is attached while enabled and removed when
 * disabled.
 */
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.DebugComponents
{
    [RequireComponent(typeof(Button))]
    public class EmailLogsComponent : DebugComponent
    {
        private Button button;

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            button.onClick.AddListener(HandleOnButtonClicked);
        }
        
        private void OnDisable()
        {
            button.onClick.RemoveListener(HandleOnButtonClicked);
        }

        private void HandleOnButtonClicked()
        {
            CoreServiceLocator.Instance.SDKDataSource.SendDeviceLogs();
        }
    }
}

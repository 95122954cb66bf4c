/*
 * Hosts the float, handicap and integer numpads and answers the show and hide-all events from the
 * event manager. It subscribes in Awake and then deactivates itself, so it stays hidden yet still
 * reacts to those events. Show activates it with exactly one panel, and Close deactivates it and
 * raises OnHideNumPadEvent. The static IsPanelOn flag mirrors whether a numpad is open.
 */
using Zenlanix.EventSystem;
using Zenlanix.UI.Numpads;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class NumPadPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private NumPadPanel floatPanel;
        [SerializeField] private NumPadPanel handicapPanel;
        [SerializeField] private NumPadPanel intPanel;

        /// <summary>
        /// Static, so shared by all instances; set by Show and cleared by Close.
        /// </summary>
        public static bool IsPanelOn;
        
        private void Awake()
        {
            var showEvent = EventManager.Instance.GetEvent<OnShowNumPadEvent>();
            showEvent.objectEvent += Show;
            var hideEvent = EventManager.Instance.GetEvent<HideAllNumPadsEvent>();
            hideEvent.simpleEvent += Close;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            // Update only runs while the object is active, so Return or keypad Enter closes an
            // open numpad.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                Close();
            }
        }

        private void OnDestroy()
        {
            var showEvent = EventManager.Instance.GetEvent<OnShowNumPadEvent>();
            showEvent.objectEvent -= Show;
            var hideEvent = EventManager.Instance.GetEvent<HideAllNumPadsEvent>();
            hideEvent.simpleEvent -= Close;
        }

        private void Show(object obj)
        {
            var data = obj as NumPadData;
            
            floatPanel.gameObject.SetActive(false);
            handicapPanel.gameObject.SetActive(false);
            intPanel.gameObject.SetActive(false);

            // Any type other than Float or Handicap falls through to the integer panel.
            var panel = data.NumPadType == NumPadType.Float ? floatPanel :
                data.NumPadType == NumPadType.Handicap ? handicapPanel :
                intPanel;
            
            gameObject.SetActive(true);
            panel.Show(data);
            IsPanelOn = true;
        }

        public void Close()
        {
            EventManager.Instance.GetEvent<OnHideNumPadEvent>().Invoke();
            gameObject.SetActive(false);
            IsPanelOn = false;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}

/*
 * Status page whose ball status view is switched by the flight status event. Initialize wires the
 * event's bool straight to EnableView, and Dispose unhooks the same method.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class BallStatusPage : BasePage
    {
        public BallStatusPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }

        public override void Initialize()
        {
            base.Initialize();

            EventManager.Instance.GetEvent<OnFlightStatusEvent>().boolEvent += (pageElements as BallStatusPageComponent)
                .ballStatusUIComponent.EnableView;
        }

        public override void Dispose()
        {
            base.Dispose();

            // This removes the delegate added in Initialize only while pageElements still refers
            // to the same component.
            EventManager.Instance.GetEvent<OnFlightStatusEvent>().boolEvent -= (pageElements as BallStatusPageComponent)
                .ballStatusUIComponent.EnableView;
        }
    }
}

/*
 * Main menu page driven by global events: the show and hide events call Show and Hide, and a
 * colour-theme change from the service locator's controller calls ChangeChildrenColors. Dispose
 * detaches all three. Because Show is overridden, every way of showing the menu, including the
 * event, also opens the CoverScreenDisplay2Page popup and refreshes the device buttons.
 */
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class MainMenuPage : BasePage
    {
        public MainMenuPage(IUiManager uiManager, Saving.SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        { }

        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnHideMainMenuEvent>().simpleEvent += Hide;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += ChangeChildrenColors;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnHideMainMenuEvent>().simpleEvent -= Hide;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= ChangeChildrenColors;
        }

        public override void Show()
        {
            base.Show();
            _uiManager.ShowPopup<CoverScreenDisplay2Page>();
            // The device buttons are refreshed after the popup opens, each time the menu is shown.
            GetPageComponent<MainMenuPageComponent>().UpdateDeviceButtons();
        }
    }
}

/*
 * Page with no behavior beyond BasePage; it is built with the UI manager and the save library.
 */
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class HittingViewPage : BasePage
    {
        public HittingViewPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }
    }
}

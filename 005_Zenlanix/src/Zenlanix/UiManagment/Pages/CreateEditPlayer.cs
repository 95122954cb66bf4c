/*
 * Page with no behavior beyond BasePage; it is built with only the UI manager, so it holds no save
 * library.
 */
using DataSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class CreateEditPlayer : BasePage
    {
        public CreateEditPlayer(IUiManager uiManager) : base(uiManager)
        {
        }
    }
}

/*
 * Popup with no behaviour beyond BasePage, built with the UI manager only.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class MyStockPopup : BasePage
    {
        public MyStockPopup(IUiManager uiManager) : base(uiManager)
        { }
    }
}

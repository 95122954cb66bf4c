/*
 * A page type with no behavior of its own; it only passes the UI manager to BasePage.
 */
using Zenlanix;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class AnalysisConfigurationDisplay2Page : BasePage
    {
        public AnalysisConfigurationDisplay2Page(IUiManager uiManager) : base(uiManager)
        {

        }
    }
}

/*
 * Reports a keyboard block while any of four session pages or dialogs is active, or while any
 * GameObject in blockers is active in the hierarchy. Otherwise it reports no block.
 */
using System.Collections.Generic;
using Zenlanix.UiManagment.Pages;
using UnityEngine;

namespace Zenlanix.Workflows
{
    public class SessionKeyboardEventListener : KeyboardEventListener
    {
        [SerializeField]
        private List<GameObject> blockers;

        public override bool CheckBlock()
        {
            if (_uiManager.CheckActive<NewShotGroupPage>())
            {
                return true;
            }

            if (_uiManager.CheckActive<ReportsPage>())
            {
                return true;
            }

            if (_uiManager.CheckActive<AnalysisConfigurationPage>())
            {
                return true;
            }

            if (_uiManager.CheckActive<EndSessionDialog>())
            {
                return true;
            }

            // Checked in list order, stopping at the first active entry. An empty list adds no
            // block.
            foreach (var blocker in blockers)
            {
                if (blocker.activeInHierarchy)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

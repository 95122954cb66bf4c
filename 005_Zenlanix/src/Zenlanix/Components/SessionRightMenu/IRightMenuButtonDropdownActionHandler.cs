/*
 * Called with the RectTransform whose dropdown button size changed.
 */
using UnityEngine;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface IRightMenuButtonDropdownActionHandler
    {
        void OnDropdownButtonSizeChange(RectTransform targetTransform);
    }
}

/*
 * Shows or hides a view, optionally instantly, with isInstant defaulting to false.
 */
using UnityEngine;

namespace Zenlanix.UI
{
    public interface IView
    {
        void Show(bool isInstant = false);
        void Hide(bool isInstant = false);
    }
}

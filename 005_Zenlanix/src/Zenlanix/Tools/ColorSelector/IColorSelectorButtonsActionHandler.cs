/*
 * Exposes a Unit observable for cancelling a color choice.
 */
using System;
using UniRx;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IColorSelectorButtonsActionHandler
    {
        IObservable<Unit> OnCancelColor { get; }
    }
}

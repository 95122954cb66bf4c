/*
 * Gives the color preview two streams: the final color and colors changed through hex input.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IColorPreviewControllerDataSource
    {
        IObservable<Color> OnFinalColorChangeObservable { get;}
        IObservable<Color> OnHexColorChangeObservable { get; }

    }
}

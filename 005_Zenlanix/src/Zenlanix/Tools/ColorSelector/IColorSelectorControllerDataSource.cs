/*
 * Streams gradient color changes to the selector controller.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IColorSelectorControllerDataSource
    {
        IObservable<Color> OnGradientColorChangeObservable { get; }
    }
}

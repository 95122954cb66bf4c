/*
 * Streams the final chosen color to the hex text controller.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IColorHexTextControllerDataSource
    {
        IObservable<Color> OnFinalColorChangeObservable { get; }
    }
}

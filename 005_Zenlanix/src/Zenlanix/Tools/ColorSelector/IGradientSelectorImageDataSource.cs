/*
 * Gives the gradient image two color streams: the initial color and colors entered as hex.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IGradientSelectorImageDataSource
    {
        IObservable<Color> OnInitialColorChangeObservable { get; }
        IObservable<Color> OnHexColorChangeObservable { get; }
        
    }
}

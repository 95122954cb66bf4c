/*
 * Feeds the selector image render texture and initial color streams, plus the current input mode
 * and final color.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
    public interface IColorSelectorImageDataSource
    {
	    IObservable<RenderTexture> OnRenderTextureUpdateObservable { get; }
	    IObservable<Color> OnInitialColorChangeObservable { get; }
	    ColorSelectorMode Mode { get; }
	    Color FinalColor { get; }

    }
}

// The colour gradients of a shot tracer and of its ground shadow (ShotViewModel); the alpha values follow LineRenderingSystem.DisplayLine.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LineRenderingUtils
{
    private const float SelectedAlpha = 0.75f;
    private const float MinGradientAlpha = 0.2f;
    private const float MedGradientAlpha = 0.3f;
    private const float NearlyInvisibleAlpha = 0.05f;

    /// <summary>
    /// Item1 is the tracer's gradient, Item2 its shadow's. A selected tracer is more opaque than
    /// the others; in the flight view the tracer itself is fully opaque. With
    /// adjustForCameraClipping the tracer fades out at its start, where it is nearest the camera.
    /// </summary>
    public static Tuple<Gradient, Gradient> GetGradientsForLineRenderers(bool isSelectedShot, bool usedForFlightView,
        bool adjustForCameraClipping, Color color)
    {
        var colorKeys = new[]
        {
            new GradientColorKey(color, 0f),
            new GradientColorKey(color, 1f)
        };

        var lineAlpha = usedForFlightView ? 1f : (isSelectedShot ? SelectedAlpha : MinGradientAlpha);
        var lineAlphaKeys = new List<GradientAlphaKey>
        {
            new GradientAlphaKey(lineAlpha, 0f),
            new GradientAlphaKey(lineAlpha, 1f)
        };

        if (adjustForCameraClipping)
        {
            lineAlphaKeys[0] = new GradientAlphaKey(NearlyInvisibleAlpha, 0f);
        }

        var lineGradient = new Gradient();
        lineGradient.SetKeys(colorKeys, lineAlphaKeys.ToArray());

        var shadowGradient = new Gradient();
        shadowGradient.SetKeys(colorKeys, new[]
        {
            new GradientAlphaKey(MedGradientAlpha, 0f),
            new GradientAlphaKey(MedGradientAlpha, 1f)
        });

        return new Tuple<Gradient, Gradient>(lineGradient, shadowGradient);
    }
}

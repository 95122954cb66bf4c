/*
 * Writes one log line describing a camera: projection mode, field of view, aspect ratio,
 * orthographic size, whether it renders to a texture, and whether it is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Utils
{
    public static class CameraExtensions
    {
        public static void LogProperties(this Camera camera)
        {
            // Member calls bind tighter than +, so each styling call, Check_0(3) included, applies
            // only to the string literal just before it.
            camera
                .Log($"[{camera.name.White().Italic()}] Camera: isOrtho? {camera.orthographic}, ".AsEvent()
                    + $"Fov: {camera.fieldOfView}, ".ZenlanixBlue()
                    + $"AspectRatio: {camera.aspect}, ".AsMethod()
                    + $"OrthoSize: {camera.orthographicSize}, ".AsInt()
                    + $"Has renderTexture? {camera.targetTexture != null}, ".AsBool()
                    + $"enabled? {camera.enabled}".AsBool().Check_0(3));
        }
    }
}

// Stand-in for the Unity engine: rendering namespaces (values only; nothing is drawn).
using System;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4, Direct3D11 = 2, OpenGLCore = 17, Vulkan = 21, Metal = 16, Direct3D12 = 18 }
    public enum IndexFormat { UInt16, UInt32 }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
    public enum StencilOp { Keep, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, IncrementWrap, DecrementWrap }
    [Flags] public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public abstract class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }
        public static RenderPipelineAsset currentRenderPipeline => QualitySettings.renderPipeline ?? defaultRenderPipeline;
    }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
        public static event Action<ScriptableRenderContext, Camera> endCameraRendering;
        public static event Action<ScriptableRenderContext, Camera[]> beginFrameRendering;
        public static event Action<ScriptableRenderContext, Camera[]> endFrameRendering;
    }

    public struct ScriptableRenderContext { }

    public class CommandBuffer : IDisposable
    {
        public string name { get; set; }
        public void Clear() { }
        public void Dispose() { }
        public void Release() { }
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8_UNorm = 5, R8G8B8A8_SRGB = 8, R8G8B8A8_UNorm = 4, B8G8R8A8_UNorm = 12, R16G16B16A16_SFloat = 48, R32G32B32A32_SFloat = 52 }
    [Flags] public enum TextureCreationFlags { None = 0, MipChain = 1, Crunch = 64 }
    public enum FormatUsage { Sample, Linear, Render = 3, Blend, ReadPixels = 8 }
}

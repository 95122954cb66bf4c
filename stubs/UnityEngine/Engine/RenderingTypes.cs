// Stand-in for the Unity engine: rendering namespaces (values only; nothing is drawn).
using System;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4, Direct3D11 = 2, OpenGLCore = 17, Vulkan = 21, Metal = 16, Direct3D12 = 18 }
    public enum IndexFormat { UInt16, UInt32 }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public abstract class RenderPipelineAsset : ScriptableObject { }



    public struct ScriptableRenderContext { }

}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8_UNorm = 5, R8G8B8A8_SRGB = 8, R8G8B8A8_UNorm = 4, B8G8R8A8_UNorm = 12, R16G16B16A16_SFloat = 48, R32G32B32A32_SFloat = 52 }
    [Flags] public enum TextureCreationFlags { None = 0, MipChain = 1, Crunch = 64 }
}

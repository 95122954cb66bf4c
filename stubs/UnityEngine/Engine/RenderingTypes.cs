// Stand-in for the Unity engine: rendering namespaces (values only; nothing is drawn).
using System;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8A8_UNorm = 4 }
}

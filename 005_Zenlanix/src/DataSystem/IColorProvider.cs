// Something that gives a colour (PerformanceActiveDataTargetManager gives the active shot group's).
using UnityEngine;

namespace DataSystem
{
    public interface IColorProvider
    {
        Color32 Color { get; }
    }
}

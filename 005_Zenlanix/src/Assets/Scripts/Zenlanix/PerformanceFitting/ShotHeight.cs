/*
 * Shot height choices. DontKnow is 0, so it is the default value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public enum ShotHeight
    {
        DontKnow,
        High,
        Medium,
        Low
    }
}

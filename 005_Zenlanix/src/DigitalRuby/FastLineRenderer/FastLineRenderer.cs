using System;

using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
    /// <summary>
    /// Represents a range of integers for LineThickness, a random value will be used between Minimum and Maximum
    /// </summary>
    [Serializable]
    public struct RangeOfIntegers
    {
        /// <summary>
        /// Min value.
        /// </summary>
        public int Minimum;

        /// <summary>
        /// Max value.
        /// </summary>
        public int Maximum;
    }

    /// <summary>
    /// Represents a range of floats for LineThickness, a random value will be used between Minimum and Maximum
    /// </summary>
    [Serializable]
    public struct RangeOfFloats
    {
        /// <summary>
        /// Min value.
        /// </summary>
        public float Minimum;

        /// <summary>
        /// Max value.
        /// </summary>
        public float Maximum;
    }

    /// <summary>
    /// Line segment join type
    /// </summary>
    public enum FastLineRendererLineJoin
    {
        /// <summary>
        /// No join
        /// </summary>
        None,

        /// <summary>
        /// Adjust position of last point
        /// </summary>
        AdjustPosition,

        /// <summary>
        /// Attach to previous
        /// </summary>
        AttachToPrevious,

        /// <summary>
        /// Round join
        /// </summary>
        Round
    }

    /// <summary>
    /// Line segment type flags
    /// </summary>
    public enum FastLineRendererLineSegmentType
    {
        /// <summary>
        /// No segment
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Written by the system
        /// </summary>
        Full = 0x2,

        /// <summary>
        /// Start cap
        /// </summary>
        StartCap = 0x4,

        /// <summary>
        /// End cap
        /// </summary>
        EndCap = 0x8,

        /// <summary>
        /// Round join
        /// </summary>
        RoundJoin = 0x10
    }

    /// <summary>
    /// Spline flags - only used internally, eventually will be used for public spline functionality.
    /// </summary>
    public enum FastLineRendererSplineFlags
    {
        /// <summary>
        /// No configuration
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Close the path (i.e. join first to last point)
        /// </summary>
        ClosePath = 0x1,

        /// <summary>
        /// Connect caps to new spline. This will make splining cost more than a normal line render.
        /// Use sparingly or not at all depending on how many lines you need to render per second / frame.
        /// </summary>
        StartCap = 0x2,

        /// <summary>
        /// Connect the last cap to a new spline if one side was capped. This will make splying cost more than a normal line render.
        /// Use sparingly or not at all depending on how many lines you need to render per second / frame.
        /// </summary>
        EndCap = 0x4
    }
}

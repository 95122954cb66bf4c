/*
 * Pairs a performance shot with whether it is currently selected for target mode.
 */
using JetBrains.Annotations;
using UnityEngine;

#nullable enable
namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeShotData
    {
        public PerformanceShot? Shot { get; set; }
        public bool IsSelected { get; set; }
    }
}

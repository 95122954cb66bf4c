/*
 * Gives the normalization toggle's current checked state and a stream of its later boolean
 * changes.
 */
using System;
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface INormalizationToggleAction
    {
        bool IsNormalizedToggleChecked { get; }
        IObservable<bool> OnChangeNormalizationToggleObservable { get; }
    }
}

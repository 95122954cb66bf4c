/*
 * A stream of the new Color each time a shot group's colour changes.
 */
using System;
using UnityEngine;

namespace Zenlanix.Utilities
{
    public interface IShotGroupColorChangeActionHandler
    {
        IObservable<Color> OnShotGroupColorChangeObservable { get; }
    }
}

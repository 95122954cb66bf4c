/*
 * Exposes an observable stream of the shot groups that are set as the active target mode group.
 */
using System;

namespace DataSystem
{
    public interface ITargetModeDataSource
    {
        IObservable<ShotGroup> OnSetActiveTargetModeGroupObservable { get; }
    }
}

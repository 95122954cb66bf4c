/*
 * Streams the shot data set as active for target mode.
 */
using System;
using Zenlanix.Components.TargetPractice;

namespace Zenlanix.Repositories
{
    public interface ITargetModeShotDataSource
    {
        IObservable<TargetModeShotData> OnSetShotAsActiveForTargetModeObservable { get; }
    }
}

/*
 * Streams the active live player; same member as the repositories' active data manager source.
 */
using System;
using SelmeDex;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public interface ILeftMenuDAActiveDataManagerDataSource
    {
        IObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> OnActivePlayerObservable { get; }
    }
}

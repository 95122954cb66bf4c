/*
 * Streams the active live player, typed over performance sessions and shots.
 */
using System;
using SelmeDex;

namespace Zenlanix.Repositories
{
    public interface ISessionDAActiveDataManagerDataSource
    {
        IObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> OnActivePlayerObservable { get; }
    }
}

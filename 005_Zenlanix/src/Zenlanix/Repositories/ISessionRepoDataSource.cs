/*
 * Repository change feed, exposed as observables. There are streams for the active shot, session
 * and shot group, and edit and delete streams for all three types. Shots also have an add stream,
 * and shot groups have separate streams for being added to or deleted from a session. Subscribers
 * take only the streams they need.
 */
using System;

using SelmeDex;
using UniRx;

namespace Zenlanix.Repositories
{
	public interface ISessionRepoDataSource
	{
		IObservable<PerformanceShot> OnActiveShotObservable { get; }
		IObservable<PerformanceSession> OnActiveSessionObservable { get; }
		IObservable<ShotGroup> OnActiveShotGroupObservable { get; }
		IObservable<PerformanceShot> OnAddShotObservable { get; }
		IObservable<ShotGroup> OnAddShotGroupToSessionObservable { get; }
		IObservable<PerformanceSession> OnEditSessionObservable { get; }
		IObservable<PerformanceShot> OnEditShotObservable { get; }
		IObservable<ShotGroup> OnEditShotGroupObservable { get; }
		IObservable<PerformanceSession> OnDeleteSessionObservable { get; }
		IObservable<PerformanceShot> OnDeleteShotObservable { get; }
		IObservable<ShotGroup> OnDeleteShotGroupObservable { get; }
		IObservable<ShotGroup> OnDeleteShotGroupFromSessionObservable { get; }
	}
}

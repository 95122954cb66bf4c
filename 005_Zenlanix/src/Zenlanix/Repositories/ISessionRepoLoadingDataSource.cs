/*
 * Two observables report sessions as they are loaded and as they are unloaded.
 */
using System;

namespace Zenlanix.Repositories
{
	public interface ISessionRepoLoadingDataSource
	{
		IObservable<PerformanceSession> OnLoadSessionObservable { get; }
		IObservable<PerformanceSession> OnUnLoadedSessionObservable { get; }
	}
}

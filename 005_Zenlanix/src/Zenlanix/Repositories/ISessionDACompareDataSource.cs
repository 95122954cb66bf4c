/*
 * Streams compare mode state as a boolean observable.
 */
using System;
using UniRx;

namespace Zenlanix.Repositories
{
    public interface ISessionDACompareDataSource
    {
        IObservable<bool> OnCompareModeToggleObservable { get; }
    }
}

/*
 * Gives subclasses a shared CompositeDisposable; the overridable Cleanup, also run by Dispose,
 * disposes it and nulls it, so repeat calls do nothing.
 */
using System;
using UniRx;

namespace Zenlanix.Base
{
    public class DataAggregatorBase : IDisposable
    {
        protected CompositeDisposable _disposables = new();
        protected CompositeDisposable Disposables => _disposables;

        public virtual void Cleanup()
        {
            _disposables?.Dispose();
            _disposables = null;
        }

        public void Dispose()
        {
            Cleanup();
        }
    }
}

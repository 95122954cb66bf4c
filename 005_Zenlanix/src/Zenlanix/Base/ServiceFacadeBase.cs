/*
 * Gives subclasses a shared CompositeDisposable; Cleanup or Dispose disposes it once and nulls it,
 * so repeat calls do nothing.
 */
using System;
using UniRx;

namespace Zenlanix.Base
{
    public class ServiceFacadeBase : IDisposable
    {
        protected CompositeDisposable _disposables = new();

        public void Cleanup()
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

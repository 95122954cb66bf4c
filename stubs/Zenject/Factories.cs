// Stand-in for Zenject: PlaceholderFactory, a factory whose Create builds its product through the container (subclasses may override Create).
using UnityEngine;

namespace Zenject
{
    public abstract class PlaceholderFactoryBase<TValue>
    {
        [Inject] DiContainer _container;

        /// <summary>Builds the product through the container; the arguments fill its constructor or [Inject] members by type.</summary>
        protected TValue CreateInternal(params object[] args) => (TValue)_container.Instantiate(typeof(TValue), args);
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 param) => CreateInternal(param);
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2) => CreateInternal(param1, param2);
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3) => CreateInternal(param1, param2, param3);
    }
}

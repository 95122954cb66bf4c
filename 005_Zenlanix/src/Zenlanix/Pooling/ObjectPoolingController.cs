// A scene pool of IPoolable instances of one prefab (taken with GetPoolables, given back with AddPoolable).
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Pooling
{
    /// <summary>
    /// Holds the instances that are not in use. Taking more than it holds instantiates the prefab
    /// under the pool container; a returned instance is deactivated and kept for reuse.
    /// </summary>
    public class ObjectPoolingController : MonoBehaviour
    {
        [SerializeField] private GameObject _poolablePrefab;
        [SerializeField] private Transform _poolContainer;
        [SerializeField] private int _initialPoolSize;

        private readonly Stack<IPoolable> _available = new Stack<IPoolable>();

        /// <summary>
        /// Fills the pool up to its initial size, with every instance inactive.
        /// </summary>
        public void InitializePool()
        {
            while (_available.Count < _initialPoolSize)
            {
                var poolable = CreatePoolable();
                if (poolable == null)
                {
                    return;
                }
                poolable.InitializePooledObject(false);
                _available.Push(poolable);
            }
        }

        /// <summary>
        /// Hands out the given number of instances, active, reusing pooled ones first.
        /// </summary>
        public List<IPoolable> GetPoolables(int amount)
        {
            var poolables = new List<IPoolable>();
            for (var i = 0; i < amount; i++)
            {
                var poolable = _available.Count > 0 ? _available.Pop() : CreatePoolable();
                if (poolable == null)
                {
                    break;
                }
                poolable.InitializePooledObject(true);
                poolables.Add(poolable);
            }
            return poolables;
        }

        /// <summary>
        /// Takes an instance back; it is deactivated until handed out again.
        /// </summary>
        public void AddPoolable(IPoolable poolable)
        {
            if (poolable == null || _available.Contains(poolable))
            {
                return;
            }
            poolable.InitializePooledObject(false);
            _available.Push(poolable);
        }

        /// <summary>
        /// The number of instances waiting in the pool.
        /// </summary>
        public int GetCountOfExisting()
        {
            return _available.Count;
        }

        private Transform Container => _poolContainer != null ? _poolContainer : transform;

        private IPoolable CreatePoolable()
        {
            if (_poolablePrefab == null)
            {
                Debug.LogError($"{name}: no prefab is set for the pool");
                return null;
            }

            var instance = Instantiate(_poolablePrefab, Container);
            var poolable = instance.GetComponent<IPoolable>();
            if (poolable == null)
            {
                Debug.LogError($"{name}: the pool prefab {_poolablePrefab.name} has no IPoolable component");
                Destroy(instance);
            }
            return poolable;
        }
    }
}

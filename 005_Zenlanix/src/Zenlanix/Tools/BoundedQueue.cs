// A first-in first-out queue that keeps only its newest items (WorkflowShotProcessor remembers the last shots it released early).
using System.Collections.Generic;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Enqueueing beyond the capacity drops the oldest item. Safe to use from several threads.
    /// </summary>
    public class BoundedQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly int _capacity;

        public BoundedQueue(int capacity)
        {
            _capacity = capacity;
        }

        /// <summary>
        /// A copy of the items, oldest first.
        /// </summary>
        public IReadOnlyList<T> Items
        {
            get
            {
                lock (_queue)
                {
                    return _queue.ToArray();
                }
            }
        }

        public void Enqueue(T item)
        {
            lock (_queue)
            {
                _queue.Enqueue(item);
                while (_queue.Count > _capacity)
                {
                    _queue.Dequeue();
                }
            }
        }
    }
}

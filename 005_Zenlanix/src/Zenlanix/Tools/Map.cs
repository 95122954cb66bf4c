/*
 * Two-way lookup between T1 and T2 values, backed by a forward and a reverse dictionary that Add
 * fills together. Forward and Reverse expose each dictionary through an indexer.
 */
using System.Collections.Generic;

namespace Zenlanix.Tools
{
    public class Map<T1, T2>
    {
        private Dictionary<T1, T2> _forward = new Dictionary<T1, T2>();
        private Dictionary<T2, T1> _reverse = new Dictionary<T2, T1>();

        public Map()
        {
            this.Forward = new Indexer<T1, T2>(_forward);
            this.Reverse = new Indexer<T2, T1>(_reverse);
        }

        /// <summary>
        /// A duplicate t1 throws ArgumentException from the forward Add before the reverse
        /// dictionary is touched.
        /// </summary>
        public void Add(T1 t1, T2 t2)
        {
            _forward.Add(t1, t2);
            _reverse.Add(t2, t1);
        }

        public Indexer<T1, T2> Forward { get; private set; }
        public Indexer<T2, T1> Reverse { get; private set; }

        public class Indexer<T3, T4>
        {
            private Dictionary<T3, T4> _dictionary;
            public Indexer(Dictionary<T3, T4> dictionary)
            {
                _dictionary = dictionary;
            }
            /// <summary>
            /// Reading a missing key throws KeyNotFoundException; the setter writes only this
            /// dictionary, so the opposite direction is not updated.
            /// </summary>
            public T4 this[T3 index]
            {
                get { return _dictionary[index]; }
                set { _dictionary[index] = value; }
            }
        }
    }
}

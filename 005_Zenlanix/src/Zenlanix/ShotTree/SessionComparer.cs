/*
 * Compares performance sessions by Id alone, so LINQ set operations such as Except and Intersect
 * treat two session objects with the same Id as one session.
 */
using System.Collections.Generic;
using Zenlanix.Tools;
using Zenlanix.DataStructures.Model;
using UnityEngine;
namespace Zenlanix.ShotTree {
    public class SessionComparer : IEqualityComparer<PerformanceSession>, ISessionComparer {
        public bool Equals(PerformanceSession x, PerformanceSession y) {
            if (x == null && y == null) return true;
            return x.Id == y.Id;
        }
        public int GetHashCode(PerformanceSession model) {
            return model.Id.GetHashCode();
        }
    }
}

/*
 * Equality and hashing for sessions. Sessions that compare equal must return equal hash codes.
 */
using Zenlanix.DataStructures.Model;

namespace Zenlanix.DataStructures.Model
{
    public interface ISessionComparer
    {
        bool Equals(PerformanceSession x, PerformanceSession y);

        int GetHashCode(PerformanceSession model);
    }
}

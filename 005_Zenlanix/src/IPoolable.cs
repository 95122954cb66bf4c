using UnityEngine;

/// <summary>
/// Represents a poolable object
/// </summary>
public interface IPoolable
{
    /// <summary>
    /// Called with the active state the pooled object should take.
    /// </summary>
    void InitializePooledObject(bool isObjectActive);
    Transform GetTransform();
}

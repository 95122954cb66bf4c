/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace Components.UI
{
    public class LockButtonComponent : MonoBehaviour
    {
    }
}

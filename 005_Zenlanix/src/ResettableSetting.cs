/*
 * Abstract base giving settings components a Reset; Unity's editor also calls a MonoBehaviour
 * method named Reset.
 */
using UnityEngine;

public abstract class ResettableSetting : MonoBehaviour
{
    public abstract void Reset();
}

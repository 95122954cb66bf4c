/*
 * Start and stop hooks for an implementation's coroutine work, with no arguments or results.
 */
using UnityEngine;

public interface ICoroutineInitiator
{
    void CoroutineStart();

    void CoroutineStop();
}

/*
 * Each time it is enabled, hides every listed object when the stored IsLoggedInWithDevice pref
 * equals 1, and shows them otherwise.
 */
using System;
using UnityEngine;

public class PLMDisabler : MonoBehaviour
{
    [SerializeField]
    GameObject[] objectsToDisable;

    void OnEnable()
    {
        if (PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt("IsLoggedInWithDevice", 0) == 1)
        {
            Array.ForEach(objectsToDisable, obj => { obj.SetActive(false); });
        }
        else
        {
            Array.ForEach(objectsToDisable, obj => { obj.SetActive(true); });
        }
    }
}

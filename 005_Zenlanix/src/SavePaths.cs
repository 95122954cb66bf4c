/*
 * Gives Unity's persistent data folder path under a static name.
 */
using UnityEngine;

public static class SavePaths
{
    public static string persistentDataPath => Application.persistentDataPath;
}

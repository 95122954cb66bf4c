/*
 * Reads and writes whole text files under Application.persistentDataPath. Success is reported as a
 * bool, and any exception is logged rather than thrown.
 */
using System.IO;
using UnityEngine;

public static class FileManager
{
    public static bool WriteToFile(string a_FileName, string a_FileContents)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, a_FileName);

        try
        {
            // WriteAllText creates the file, or overwrites it if it already exists.
            File.WriteAllText(fullPath, a_FileContents);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Failed to write to {0} with exception {1}", fullPath, e));
            return false;
        }
    }

    public static bool LoadFromFile(string a_FileName, out string result)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, a_FileName);

        try
        {
            result = File.ReadAllText(fullPath);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Failed to read from {0} with exception {1}", fullPath, e));
            // An out parameter must be assigned before returning, so a failed read yields an empty
            // string. Callers must check the returned bool to tell a failed read from an empty
            // file.
            result = "";
            return false;
        }
    }
}

/*
 * Recursively copies a directory tree: Copy wraps both paths, and CopyAll creates the target if
 * needed, copies the files of each level, then recurses into every subdirectory.
 */
using System.IO;
using UnityEngine;

public class CopyDirectory : MonoBehaviour
{
    public static void Copy(string sourceDirectory, string targetDirectory)
    {
        DirectoryInfo source = new DirectoryInfo(sourceDirectory);
        DirectoryInfo target = new DirectoryInfo(targetDirectory);

        CopyAll(source, target);
    }

    public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
    {
        string targetDirectory = target.FullName;

        //Create directory if not exists
        if (!Directory.Exists(targetDirectory))
        {
            Directory.CreateDirectory(targetDirectory);
        }

        // Copy each file into it's new directory.
        foreach (FileInfo fileInfo in source.GetFiles())
        {
            string destinationFilePath = Path.Combine(targetDirectory, fileInfo.Name);
            // Overwrite is true, so files already at the target are replaced instead of raising an
            // exception.
            fileInfo.CopyTo(destinationFilePath, true);
        }

        // Copy each subdirectory using recursion.
        foreach (DirectoryInfo dirInfo in source.GetDirectories())
        {
            // Returns the existing folder if present; empty source folders still appear in the
            // target.
            DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(dirInfo.Name);
            CopyAll(dirInfo, nextTargetSubDir);
        }
    }
}

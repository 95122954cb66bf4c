using Zenlanix.Licensing;
using Zenlanix.Tools;
using System;
using System.IO;
using System.Text;

namespace Zenlanix.Licensing
{
    /// <summary>
    /// Writes to a temporary file and then swaps it in, so the previous contents stay in the backup
    /// file beside the base file.
    /// </summary>
    public static class SaveProcessor
    {
        static readonly string backup = "Backup";
        static readonly string temp = "ClubContentResizer";

        public static void SaveFile(SimpleJSON.JSONNode newJsonFile, string filePath)
        {
            string fullDataPath = "";
            // filePath is joined straight onto the parent folder, so it has to begin with a
            // separator, as "/Config" does.
            fullDataPath = Directory.GetParent(UnityEngine.Application.dataPath) + filePath;

            string dataPathBackup = fullDataPath + backup;
            string dataPathTemp = fullDataPath + temp;

            if (!File.Exists(fullDataPath))
            {
                if (!File.Exists(dataPathBackup))
                {
                    // Only case where we attempt to created data
                    // This happens when all checks fail - no base file, no backup file, no temp file
                    // Needs to be made
                    ZenlanixConfigDataModel.GetConfigFile();
                    // GetConfigFile only writes when nothing is cached, so newJsonFile is
                    // written here as well.
                    SafeWrite(dataPathTemp, fullDataPath, dataPathBackup, newJsonFile);
                    return;
                }
                else
                {
                    // There is no base file, but there is a backup
                    SafeWrite(dataPathTemp, fullDataPath, dataPathBackup, newJsonFile);
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(File.ReadAllText(fullDataPath)))
                {
                    // The basefile exists, but is empty
                    if (!File.Exists(dataPathBackup))
                    {
                        // If the basefile exists, and the backfile does not, generate the config,
                        // to ensure a backup.
                        ZenlanixConfigDataModel.GetConfigFile();
                        return;
                    }
                    else
                    {
                        // if there is a backup, use it
                        SafeWrite(dataPathTemp, fullDataPath, dataPathBackup, newJsonFile);
                    }
                }
            }

            // If the baseline json exists, attempt to save it
            SafeWrite(dataPathTemp, fullDataPath, dataPathBackup, newJsonFile);
        }

        /// <summary>
        /// Loads the backup file and copies it to where the basefile file should be.
        /// Then returns the loaded file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static SimpleJSON.JSONNode ReplaceWithBackupFile(string filePath)
        {
            SimpleJSON.JSONNode data = null; ;

            string fullDataPath = "";
            fullDataPath = Directory.GetParent(UnityEngine.Application.dataPath) + filePath;

            string dataPathBackup = fullDataPath + backup;
            string dataPathTemp = fullDataPath + temp;


            if (File.Exists(dataPathBackup))
            {
                Encoding encoding = Encoding.ASCII;
                using (StreamReader reader = new StreamReader(dataPathBackup, Encoding.ASCII, true))
                {
                    // CurrentEncoding only reflects a detected byte order mark after the first
                    // read, which Peek triggers.
                    reader.Peek(); // you need this!
                    encoding = reader.CurrentEncoding;
                }

                // The backup is read using the detected encoding, or ASCII when it has no byte
                // order mark.
                data = SimpleJSON.JSON.Parse(File.ReadAllText(dataPathBackup, encoding));
                SafeWrite(dataPathTemp, fullDataPath, dataPathBackup, data);
            }

            // Null when there is no backup file.
            return data;
        }


        static void SafeWrite(string tempDataPath, string baseDataPath, string backupDataPath, SimpleJSON.JSONNode dataToWrite)
        {
            try
            {
                // WriteThrough and FileShare.None make sure the temporary file is completely on
                // disk, and not opened by others, before the swap.
                using (var fs = new FileStream(tempDataPath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
                {
                    using (var sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(dataToWrite.ToString(""));
                        sw.Flush();
                        sw.BaseStream.Flush();
                        sw.Close();
                    }
                }

                // Copy the source to the target as backup, and delete the source file
                if (File.Exists(baseDataPath))
                    File.Replace(tempDataPath, baseDataPath, backupDataPath);
                else
                    File.Move(tempDataPath, baseDataPath);
            }
            catch (Exception e)
            {
                // Failures are only logged, so callers cannot tell whether anything was written.
                Logger.Log(e.Message);
            }
        }
    }
}

// Stand-in for UnityStandaloneFileBrowser's native file dialogs (SFB), written from 005_Zenlanix's
// calls. No dialog is shown: the answer comes from a setting. SFB_SAVE_PATH names the file to save
// to; otherwise SFB_SAVE_DIRECTORY names a folder and the file takes the suggested name and
// extension there. With neither set, the dialog counts as cancelled and the answer is "".
using System;
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            string path = Environment.GetEnvironmentVariable("SFB_SAVE_PATH");
            if (!string.IsNullOrEmpty(path))
            {
                return Path.GetFullPath(path);
            }

            string folder = Environment.GetEnvironmentVariable("SFB_SAVE_DIRECTORY");
            if (string.IsNullOrEmpty(folder))
            {
                return "";
            }

            string name = string.IsNullOrEmpty(defaultName) ? "Untitled" : defaultName;
            if (!string.IsNullOrEmpty(extension) && !name.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase))
            {
                name += "." + extension;
            }
            return Path.GetFullPath(Path.Combine(folder, name));
        }
    }
}

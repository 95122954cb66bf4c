/*
 * Appends lines to a text file and searches its contents. EntryExists returns false for a missing
 * file and otherwise does a substring search over the whole text, so the entry "ab" matches a
 * stored line "abc".
 */
using System.IO;

namespace Zenlanix.Tools
{
    public static class TextEntryWriter
    {
        public static void WriteText(string path, string entry)
        {
            using (StreamWriter streamWriter = new StreamWriter(path, true))
            {
                streamWriter.WriteLine(entry);
            }
        }

        public static bool EntryExists(string path, string entry)
        {
            if (!File.Exists(path))
                return false;
            
            return ReadText(path).Contains(entry) ? true : false;
        }

        public static string ReadText(string path)
        {
            return File.ReadAllText(path);
        }
    }
}

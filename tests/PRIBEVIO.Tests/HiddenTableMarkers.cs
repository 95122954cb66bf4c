using System.Runtime.CompilerServices;

namespace PRIBEVIO.Tests
{
    /// <summary>
    /// The SDK's hidden string table ships without its data, so every accessor of it fails and
    /// with it the SDK's static set-up. For the tests, each cache slot of the table gets an opaque
    /// marker ("\u241F" + slot + "\u241F"): no text of the table, nothing decoded, and no two
    /// markers contain one another, so a licence reply can never be taken for a marker. The
    /// table's data stays absent.
    /// </summary>
    internal static class HiddenTableMarkers
    {
        [ModuleInitializer]
        internal static void Fill()
        {
            var slots = new string[2048];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = "\u241F" + i + "\u241F";
            }
            Localization.StringTable.CachedStrings = slots;
        }
    }
}

// Opens the system's open and save file dialogs (BrandImageImporter, TagsExporter). The dialogs exist on Windows only; elsewhere no dialog can be shown and the call answers as a cancelled dialog.
using System.Runtime.InteropServices;

public static class DllTest
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto, EntryPoint = "GetOpenFileName")]
    private static extern bool NativeGetOpenFileName([In, Out] OpenFileName ofn);

    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto, EntryPoint = "GetSaveFileName")]
    private static extern bool NativeGetSaveFileName([In, Out] OpenFileName ofn);

    /// <summary>
    /// True when the user picked a file; ofn.file then holds its full path.
    /// </summary>
    public static bool GetOpenFileName(OpenFileName ofn)
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && NativeGetOpenFileName(ofn);
    }

    /// <summary>
    /// True when the user chose where to save; ofn.file then holds the full path.
    /// </summary>
    public static bool GetSaveFileName(OpenFileName ofn)
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && NativeGetSaveFileName(ofn);
    }
}

// Asks the user a question in the system's message box and answers with the pressed button's name (TagsExporter asks before it overwrites a file). The message box exists on Windows only; elsewhere no box can be shown and the answer is "NO".
using System;
using System.Runtime.InteropServices;

public class MessageBoxWrapper
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "MessageBoxW")]
    private static extern int MessageBox(IntPtr hWnd, string text, string caption, uint type);

    /// <summary>
    /// type names the buttons: "OK", "OKCancel", "YesNoCancel" or "YesNo". The answer is "OK",
    /// "CANCEL", "YES" or "NO".
    /// </summary>
    public string Message_Box(string text, string caption, string type)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return "NO";
        }

        uint buttons;
        switch (type)
        {
            case "OKCancel":
                buttons = 1;
                break;
            case "YesNoCancel":
                buttons = 3;
                break;
            case "YesNo":
                buttons = 4;
                break;
            default:
                buttons = 0;
                break;
        }

        switch (MessageBox(IntPtr.Zero, text, caption, buttons))
        {
            case 1:
                return "OK";
            case 6:
                return "YES";
            case 7:
                return "NO";
            default:
                return "CANCEL";
        }
    }
}

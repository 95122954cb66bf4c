// Stand-in for the Printer Plugin Pro Unity asset's print call, written from 005_Zenlanix's calls
// (PrinterStandalone). A printer is a device and none is attached here: no dialog is shown and the
// pages are not printed anywhere.
using UnityEngine;

public static class PrinterPluginPro
{
    public static void printMultiple(Texture2D[] pages, bool showDialog, PrintScaleMode scaleMode)
    {
    }
}

/*
 * Prints all stored page textures in one call to the printing plugin, shrinking pages to fit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenlanix.Reports.Printing
{
    public class PrinterStandalone : Printer
    {
        public PrinterStandalone(List<Texture2D> pageTextures) : base(pageTextures)
        {

        }

        public override void ShowPrintDialog()
        {
            PrinterPluginPro.printMultiple(pageTextures.ToArray(), true, PrintScaleMode.ShrinkToFit);
        }
    }
}

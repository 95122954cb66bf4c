/*
 * Returns a PrinterStandalone for the given pages on every call, with no selection logic.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Reports.Printing
{
    public static class PrinterFactory
    {
        public static Printer ConstructPrinter(List<Texture2D> pageTextures)
        {
            return new PrinterStandalone(pageTextures);
        }
    }
}

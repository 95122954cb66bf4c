/*
 * Base for printers that keep a list of page textures and show a print dialog for them. The list
 * reference is stored, not copied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Reports.Printing
{
    public abstract class Printer
    {
        protected List<Texture2D> pageTextures;
        public Printer(List<Texture2D> pageTextures)
        {
            SetPageTextures(pageTextures);
        }

        public abstract void ShowPrintDialog();

        public void SetPageTextures(List<Texture2D> pageTextures)
        {
            this.pageTextures = pageTextures;
        }
    }
}

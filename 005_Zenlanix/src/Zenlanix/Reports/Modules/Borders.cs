/*
 * Converts four editable pen settings into PDF flow-content borders, either as a new border set or
 * by filling only the empty sides of an existing one. A side counts as visible only when its pen's
 * color alpha and width both exceed 0.1. Sides that fail that test stay null rather than becoming
 * zero-width pens.
 */
using System;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules
{
    [Serializable]
    public class Borders
    {
        public Pen top = new Pen();
        public Pen right = new Pen();
        public Pen bottom = new Pen();
        public Pen left = new Pen();

        /// <summary>
        /// Builds a new border set one side at a time. A side with alpha 0.05, or with width
        /// exactly 0.1, is left unset.
        /// </summary>
        public PdfFlowContentBorders GetPdfBorders()
        {
            var ret = new PdfFlowContentBorders();
            if (top.color.a > 0.1 && top.width > 0.1)
            {
                ret.Top = top.GetPdfPen();
            }

            if (bottom.color.a > 0.1 && bottom.width > 0.1)
            {
                ret.Bottom = bottom.GetPdfPen();
            }

            if (left.color.a > 0.1 && left.width > 0.1)
            {
                ret.Left = left.GetPdfPen();
            }

            if (right.color.a > 0.1 && right.width > 0.1)
            {
                ret.Right = right.GetPdfPen();
            }

            return ret;
        }

        /// <summary>
        /// Sides already set on otherPdfBorders win, and only null sides take this object's visible
        /// pens. After the fill, this object's own bottom pen alpha is set to alpha. The pens just
        /// assigned are not touched by that change.
        /// </summary>
        public void ApplySoftOverwrite(PdfFlowContentBorders otherPdfBorders, float alpha = 1f)
        {
            if (otherPdfBorders.Bottom == null && bottom.color.a > 0.1 && bottom.width > 0.1)
            {
                otherPdfBorders.Bottom = bottom.GetPdfPen();
            }

            if (otherPdfBorders.Top == null && top.color.a > 0.1 && top.width > 0.1)
            {
                otherPdfBorders.Top = top.GetPdfPen();
            }

            if (otherPdfBorders.Left == null && left.color.a > 0.1 && left.width > 0.1)
            {
                otherPdfBorders.Left = left.GetPdfPen();
            }

            if (otherPdfBorders.Right == null && right.color.a > 0.1 && right.width > 0.1)
            {
                otherPdfBorders.Right = right.GetPdfPen();
            }

            // Color is a struct, so the alpha is set on a local copy and written back to the pen.
            // Any exception is logged by message and not rethrown.
            try
            {
                var color = this.bottom.color;
                color.a = alpha;
                this.bottom.color = color;
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e.Message);
            }
            
        }
    }
}

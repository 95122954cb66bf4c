// Stand-in for Xfinium.Pdf's flow document (PdfFlowDocument), written from the report renderer's
// and modules' calls. Content is kept in the order it is added; GetFixedDocument lays it out onto
// pages (text wrapped, tables split over pages with their header rows repeated, images placed) and
// GenerateTableOfContents makes the headings into the PDF's bookmarks.
using System.Collections.Generic;

namespace Xfinium.Pdf.FlowDocument
{
    /// <summary>A document whose content flows onto as many pages as it needs.</summary>
    public class PdfFlowDocument : PdfDocument
    {
        private readonly PdfFlowDocumentDefaults _defaults;
        private readonly List<FlowItem> _items = new List<FlowItem>();
        private bool _tableOfContents;

        public PdfFlowDocument(PdfFlowDocumentDefaults defaults)
        {
            _defaults = defaults ?? new PdfFlowDocumentDefaults();
            HeadersFooters = new PdfFlowDocumentHeadersFooters(this);
        }

        public PdfFlowDocumentHeadersFooters HeadersFooters { get; }

        /// <summary>Adds content after what is already there; null adds nothing.</summary>
        public void AddContent(PdfFlowContent content)
        {
            if (content != null)
            {
                _items.Add(new FlowItem { Content = content });
            }
        }

        /// <summary>Content added after this starts on a new page.</summary>
        public void StartNewPage()
        {
            _items.Add(new FlowItem { PageBreak = true });
        }

        /// <summary>Lists the headings, by level, as the document's bookmarks, each pointing at
        /// the page its heading starts on.</summary>
        public void GenerateTableOfContents()
        {
            _tableOfContents = true;
        }

        /// <summary>Lays the content out onto pages as it stands now.</summary>
        public PdfFixedDocument GetFixedDocument()
        {
            var page = _defaults.PageDefaults;
            double width = page.Width;
            double height = page.Height;
            int rotation = ((page.Rotation % 360) + 360) % 360;
            if (rotation == 90 || rotation == 270)
            {
                (width, height) = (height, width);
            }

            var layout = new FlowLayout(width, height, page.Margins, _tableOfContents);
            foreach (var item in _items)
            {
                layout.Place(item);
            }

            var document = new PdfFixedDocument();
            foreach (var laidOut in layout.Pages)
            {
                document.Pages.Add(laidOut);
            }
            return document;
        }

        internal void OnMarginalsChanged(List<PdfFlowContent> header, List<PdfFlowContent> footer, bool setHeader, bool setFooter)
        {
            // The contents are copied now, so clearing an old header later does not empty the
            // pages it was set for.
            _items.Add(new FlowItem
            {
                SetHeader = setHeader,
                SetFooter = setFooter,
                Header = header == null ? null : new List<PdfFlowContent>(header),
                Footer = footer == null ? null : new List<PdfFlowContent>(footer)
            });
        }
    }

    internal sealed class FlowItem
    {
        public PdfFlowContent Content;
        public bool PageBreak;
        public bool SetHeader;
        public bool SetFooter;
        public List<PdfFlowContent> Header;
        public List<PdfFlowContent> Footer;
    }
}

// Stand-in for Xfinium.Pdf's flow document settings, headers and footers, written from the report
// renderer's and modules' calls.
using System.Collections.Generic;

namespace Xfinium.Pdf.FlowDocument
{
    /// <summary>Defaults for the pages a flow document makes.</summary>
    public class PdfFlowDocumentDefaults
    {
        public PdfFlowPageDefaults PageDefaults { get; } = new PdfFlowPageDefaults();
    }

    /// <summary>Page size (US Letter unless set), rotation in degrees and margins in points.
    /// A rotation of 90 or 270 lays the pages out in landscape.</summary>
    public class PdfFlowPageDefaults
    {
        internal double Width { get; } = 612;
        internal double Height { get; } = 792;
        public int Rotation { get; set; }
        public PdfFlowContentMargins Margins { get; } = new PdfFlowContentMargins(36, 36, 36, 36);
    }

    /// <summary>Content drawn at the top of each page.</summary>
    public class PdfFlowDocumentHeader
    {
        public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();
    }

    /// <summary>Content drawn at the bottom of each page.</summary>
    public class PdfFlowDocumentFooter
    {
        public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();
    }

    /// <summary>The header and footer of the pages that start after they are set.</summary>
    public class PdfFlowDocumentHeadersFooters
    {
        private readonly PdfFlowDocument _owner;
        private PdfFlowDocumentHeader _mainHeader;
        private PdfFlowDocumentFooter _mainFooter;

        internal PdfFlowDocumentHeadersFooters(PdfFlowDocument owner)
        {
            _owner = owner;
        }

        public PdfFlowDocumentHeader MainHeader
        {
            get => _mainHeader;
            set
            {
                _mainHeader = value;
                _owner.OnMarginalsChanged(value?.Content, null, true, false);
            }
        }

        public PdfFlowDocumentFooter MainFooter
        {
            get => _mainFooter;
            set
            {
                _mainFooter = value;
                _owner.OnMarginalsChanged(null, value?.Content, false, true);
            }
        }
    }
}

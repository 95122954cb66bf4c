// Stand-in for Xfinium.Pdf's fonts (PdfFont, PdfStandardFont, PdfAnsiTrueTypeFont), written from
// the report modules' calls. Text is measured and drawn by PDFsharp; the standard font is served
// from a TrueType file on this machine (DejaVu Sans or Liberation Sans; XFINIUM_FONT_DIR may name
// another folder), a TrueType font from the bytes it was made with.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace Xfinium.Pdf.Graphics
{
    /// <summary>A font with its size and style. The values in force when text is handed to a
    /// document are the ones it is drawn with.</summary>
    public abstract class PdfFont
    {
        protected PdfFont(double size)
        {
            Size = size;
        }

        public double Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikethrough { get; set; }

        /// <summary>The family name the font store knows this font by.</summary>
        internal abstract string FamilyName { get; }

        internal FontSpec Snapshot() => new FontSpec(FamilyName, Size, Bold, Italic, Underline, Strikethrough);
    }

    /// <summary>The built-in sans-serif font (Helvetica in the PDF world).</summary>
    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont() : base(12)
        {
        }

        internal override string FamilyName => FontStore.StandardFamily;
    }

    /// <summary>A TrueType font read from a stream; the stream may be closed afterwards.</summary>
    public class PdfAnsiTrueTypeFont : PdfFont
    {
        private readonly string _familyName;

        public PdfAnsiTrueTypeFont(Stream stream, double size, bool embed) : base(size)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            // Fonts are always embedded by PDFsharp, so the flag changes nothing here.
            _familyName = FontStore.Register(copy.ToArray());
        }

        internal override string FamilyName => _familyName;
    }

    /// <summary>A font's values frozen at the time text was handed over.</summary>
    internal sealed class FontSpec
    {
        public FontSpec(string family, double size, bool bold, bool italic, bool underline, bool strikethrough)
        {
            Family = family;
            Size = size > 0 ? size : 12;
            Bold = bold;
            Italic = italic;
            Underline = underline;
            Strikethrough = strikethrough;
        }

        public string Family { get; }
        public double Size { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public bool Underline { get; }
        public bool Strikethrough { get; }

        private XFont _font;

        public static FontSpec Default => new FontSpec(FontStore.StandardFamily, 12, false, false, false, false);

        /// <summary>The PDFsharp font; a font PDFsharp can't read falls back to the standard one.</summary>
        public XFont ToXFont()
        {
            if (_font != null)
            {
                return _font;
            }

            FontStore.EnsureInstalled();
            var style = XFontStyleEx.Regular;
            if (Bold) style |= XFontStyleEx.Bold;
            if (Italic) style |= XFontStyleEx.Italic;
            if (Underline) style |= XFontStyleEx.Underline;
            if (Strikethrough) style |= XFontStyleEx.Strikeout;
            try
            {
                _font = new XFont(Family, Size, style);
            }
            catch (Exception) when (Family != FontStore.StandardFamily)
            {
                _font = new XFont(FontStore.StandardFamily, Size, style);
            }
            return _font;
        }
    }

    /// <summary>Serves font files to PDFsharp: registered TrueType bytes and the standard font.</summary>
    internal sealed class FontStore : IFontResolver
    {
        public const string StandardFamily = "Helvetica";

        private static readonly object Gate = new object();
        private static readonly Dictionary<string, byte[]> Faces = new Dictionary<string, byte[]>();
        private static int _counter;
        private static bool _installed;

        public static string Register(byte[] data)
        {
            lock (Gate)
            {
                string name = "XfTrueType" + (++_counter);
                Faces[name] = data;
                return name;
            }
        }

        public static void EnsureInstalled()
        {
            lock (Gate)
            {
                if (_installed)
                {
                    return;
                }

                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new FontStore();
                }
                _installed = true;
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            lock (Gate)
            {
                if (Faces.ContainsKey(familyName))
                {
                    return new FontResolverInfo(familyName, bold, italic);
                }
            }

            string face = StandardFace(bold, italic);
            return new FontResolverInfo(face);
        }

        public byte[] GetFont(string faceName)
        {
            lock (Gate)
            {
                if (Faces.TryGetValue(faceName, out var data))
                {
                    return data;
                }
            }

            string path = FindStandardFile(faceName);
            if (path == null)
            {
                throw new FileNotFoundException(
                    "No TrueType file for the standard PDF font was found (looked for DejaVu Sans and Liberation Sans; set XFINIUM_FONT_DIR).");
            }
            return File.ReadAllBytes(path);
        }

        private static string StandardFace(bool bold, bool italic)
        {
            if (bold && italic) return "Standard-BoldItalic";
            if (bold) return "Standard-Bold";
            if (italic) return "Standard-Italic";
            return "Standard-Regular";
        }

        private static readonly Dictionary<string, string[]> StandardFiles = new Dictionary<string, string[]>
        {
            { "Standard-Regular", new[] { "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "arial.ttf" } },
            { "Standard-Bold", new[] { "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf", "arialbd.ttf", "DejaVuSans.ttf" } },
            { "Standard-Italic", new[] { "DejaVuSans-Oblique.ttf", "LiberationSans-Italic.ttf", "ariali.ttf", "DejaVuSans.ttf" } },
            { "Standard-BoldItalic", new[] { "DejaVuSans-BoldOblique.ttf", "LiberationSans-BoldItalic.ttf", "arialbi.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans.ttf" } },
        };

        private static string FindStandardFile(string faceName)
        {
            if (!StandardFiles.TryGetValue(faceName, out var names))
            {
                names = StandardFiles["Standard-Regular"];
            }

            var folders = new List<string>();
            string setting = Environment.GetEnvironmentVariable("XFINIUM_FONT_DIR");
            if (!string.IsNullOrEmpty(setting)) folders.Add(setting);
            folders.Add("/usr/share/fonts");
            folders.Add("/usr/local/share/fonts");
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            if (!string.IsNullOrEmpty(windows)) folders.Add(windows);

            foreach (var name in names)
            {
                foreach (var folder in folders)
                {
                    if (!Directory.Exists(folder)) continue;
                    try
                    {
                        foreach (var file in Directory.EnumerateFiles(folder, name, SearchOption.AllDirectories))
                        {
                            return file;
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
            return null;
        }
    }
}

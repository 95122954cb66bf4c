/*
 * Turns a font choice into a PDF font for the Xfinium PDF library. Each named font is loaded from
 * an .otf file in streaming assets the first time it is asked for, then cached by name in a shared
 * dictionary. GetFont maps the enum to a file name and falls back to a new standard font when
 * there is no name. Otherwise it goes through GetFontData, which fills the cache through
 * AddFontData on a miss.
 */
using System.Collections.Generic;
using System.IO;
using Xfinium.Pdf.Graphics;
using UnityEngine;

public static class FontLoader
{
    public enum FontType
    {
        Standard,
        AcuminProBlack,
        AcuminProBold,
        AcuminProMedium,
        AcuminProRegular,
        AcuminProSemiBold,
        RobotoMedium,
        RobotoRegular,
        RobotoBlack,
        RobotoCondensed,
        RobotoThin
    }

    private static bool dictionaryInitialized = false;
    private static Dictionary<string, PdfFont> fontDictionary = new Dictionary<string, PdfFont>();

    /// <summary>
    /// Standard breaks out of the switch and reaches the final return null, just like an unknown
    /// value; GetFont treats null as the standard-font case.
    /// </summary>
    private static string GetFontTypeString(FontType fontType)
    {
        switch (fontType)
        {
            case FontType.Standard:
                break;
            case FontType.AcuminProBlack:
                return "acuminpro-black";
            case FontType.AcuminProBold:
                return "acuminpro-bold";
            case FontType.AcuminProMedium:
                return "acuminpro-medium";
            case FontType.AcuminProRegular:
                return "acuminpro-regular";
            case FontType.AcuminProSemiBold:
                return "acuminpro-semibold";
            case FontType.RobotoMedium:
                return "Roboto-Medium";
            case FontType.RobotoRegular:
                return "Roboto-Regular";
            case FontType.RobotoBlack:
                return "Roboto-Black";
            case FontType.RobotoCondensed:
                return "RobotoCondensed-Regular";
            case FontType.RobotoThin:
                return "Roboto-Thin";
            default:
                return null;
        }

        return null;
    }

    private static void AddFontData(string fontName)
    {
        // The file is read whole into memory before the font is built; a missing file throws from
        // File.ReadAllBytes and nothing is cached.
        using (MemoryStream MS = new MemoryStream(File.ReadAllBytes(GetDataPath() + $"{fontName}.otf")))
        {
            PdfAnsiTrueTypeFont standardFont = new(MS, 16, true);

            // Dictionary.Add throws on a repeated name, so this is reached only after
            // GetFontData's lookup has missed.
            fontDictionary.Add(fontName, standardFont);
        }
    }

    private static PdfFont GetFontData(string fontName)
    {
        if (!fontDictionary.ContainsKey(fontName))
        {
            AddFontData(fontName);
        }

        return fontDictionary[fontName];
    }

    public static PdfFont GetFont(FontType fontType)
    {
        string path = GetFontTypeString(fontType);

        if (path == null)
        {
            // A new standard font object is made on every call for this case and is not cached.
            return new PdfStandardFont();
        }

        return GetFontData(path);
    }


    static string GetDataPath()
    {
        return Application.streamingAssetsPath + "/";
    }
}

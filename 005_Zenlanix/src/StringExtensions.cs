/*
 * Builds Unity rich-text strings for console logging: wrapping extensions add b, i, size and color
 * tags, and prefix extensions put glyphs in front. The LogColors-based wrappers resolve colours
 * through the private _colors table, which also feeds the random colour helpers. The Colors
 * constants are a separate set, read here only by ZenlanixBlue. Calls compose by chaining, and
 * each call wraps everything produced so far, so the last call in a chain becomes the outermost
 * tag or the leftmost glyph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using LogColors = Zenlanix.Tools.LogColors;

/// <summary>
/// Hex strings for tags and for GetColorFromHex. Several entries differ from _colors under the same
/// name: ERROR is #F11E04 here but #FF4422 there. Editing one therefore leaves the other's output
/// unchanged.
/// </summary>
public static class Colors
{
    public const string    BOOL             = "#23B9FF";
    public const string    TODO             = "#84CAF5";
    public const string    EVENT            = "#D0FF45";
    public const string    FLOAT            = "#FF8000";
    public const string    INT              = "#FF8000";
    public const string    METHOD           = "#E281FF";
    public const string    NORMAL           = "#CFCFCF";
    public const string    PROPERTY         = "#FF00CE";
    public const string    SERVICE_EVENT    = "#00F8FF";
    public const string    STRING           = "#00FF15";
    public const string    ERROR            = "#F11E04";
    public const string    WARN             = "#FFA300";
    
    public const string    WHITE            = "#FFFFFF";
    public const string    RED              = "#FF0000";
    public const string    BLACK            = "#000000";
    public const string    BLUE             = "#1E90FF";
    public const string    BLUE_RICH        = "#1558f1";
    public const string    BLUE_SKY         = "#00AAFF";
    public const string    BABY_BLUE        = "#9ac7ef";
    public const string    STRONG_BLUE      = "#275f90";
    public const string    GREEN            = "#00FF00";
    public const string    LIME_GREEN       = "#88f010";
    public const string    PALE_GREEN       = "#60ec8e";
    public const string    PALE_YELLOW      = "#f0ff97";
    public const string    PALE_ORANGE      = "#ffca9c";
    public const string    LAWN_GREEN       = "#7CFC00";
    public const string    ORANGE           = "orange";
    public const string    BURNT_ORANGE     = "#b35d0c";
    public const string    TEAL             = "#05EFF7";
    public const string    YELLOW           = "yellow";
    public const string    MAGENTA          = "#df2178";
    public const string    PINK             = "#FF1493";
    public const string    ZENLANIX_BLUE   = "#02AFFE";
    public const string    GRAY_100         = "#111111";
    public const string    GRAY_500         = "#888888";
    public const string    GRAY_700         = "#A8A8A8";
    public const string    GRAY_900         = "#EAEAEA";
    
    /// <summary>
    /// Whatever the parsed string contains, the alpha is then overwritten by the argument, so
    /// "#FF000080" still comes back with alpha 1 unless alpha is passed.
    /// </summary>
    public static Color GetColorFromHex (string hexValue, float alpha = 1.0f)
    {
        Color c = Color.white;
        ColorUtility.TryParseHtmlString (hexValue, out c);
        c.a = alpha;
        return c;
    }
}

public static class StringExtensions
{
    /// <summary>
    /// Hands out the same dictionary instance, not a copy, so entries changed through it affect
    /// every Color(LogColors) call and the random pickers.
    /// </summary>
    public static Dictionary<LogColors, string>  Colors => _colors;
    
    public static LogColors GetRandomLogColor()
    {
        // The int overload of Random.Range excludes its upper bound, so i runs from 0 to Count -
        // 1. The keys are copied into a new array on each call and indexed at i.
        var i = UnityEngine.Random.Range(0, _colors .Count);
        return _colors.Select(pair => pair.Key) .ToArray() [i];
    }

    public static Color GetRandomColor()
    {
        var logColor = GetRandomLogColor();
        // Any value the parser rejects yields white instead.
        return ColorUtility.TryParseHtmlString(_colors [logColor], out var color) 
                   ? color : UnityEngine.Color.white;
    }
    
    
    /// <summary>
    /// A value longer than maxLength keeps maxLength - 3 characters plus "...", so "Inventory" with
    /// 6 gives "Inv...", exactly 6 long. For such a value, a maxLength below 3 makes Substring
    /// throw.
    /// </summary>
    public static string GetEllipseVersion       (this string value, int maxLength) { return value.Length <= maxLength ? value : value.Substring(0, maxLength - 3) + "..."; }
    /// <summary>
    /// The lookbehind needs some character before a capital, so only a leading capital is left
    /// alone: "PlayerHealth" becomes "Player Health", and "HTTPServer" becomes "H T T P Server".
    /// </summary>
    public static string FromPascalCaseToSpaces  (this string value) { return Regex.Replace(value, "(?<=.)([A-Z])", " $1"); }
    public static string FromPascalCaseToUnderscores  (this string value) { return Regex.Replace(value, "(?<=.)([A-Z])", "_$1"); }
    /// <summary>
    /// The non-boundary anchor adds a space only before a capital that follows a word character, so
    /// "Hello World" stays unchanged here, while FromPascalCaseToSpaces gives it a second space.
    /// </summary>
    public static string FromUpperCaseToCamelCase(this string value) { return Regex.Replace(value, @"(\B[A-Z])", " $1"); }
	
    public static string Bold     (this string msg) {  return "<b>" + msg + "</b>"; }
    public static string Italic   (this string msg) {  return "<i>" + msg + "</i>"; }
	
    public static string Size     (this string msg, int  size) {  return $"<size={size}>{msg}</size>"; }
	
    /// <summary>
    /// The colour is inserted verbatim, so either "#RRGGBB" or a name such as "yellow" ends up in
    /// the tag.
    /// </summary>
    public static string Color    (this string msg, string       color) { return "<color=" + color + ">" + msg + "</color>"; }
    /// <summary>
    /// An indexer lookup in _colors, which throws KeyNotFoundException for a LogColors value that
    /// has no entry.
    /// </summary>
    public static string Color    (this string msg, LogColors     color) { return "<color=" + _colors[color] + ">" + msg + "</color>"; }
    /// <summary>
    /// ToHtmlStringRGB writes only red, green and blue, so the colour's alpha is dropped.
    /// </summary>
    public static string Color    (this string msg, Color         color) { return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + msg + "</color>"; }
	
    /// <summary>
    /// Null becomes an empty string, so these methods return the tags around nothing instead of
    /// throwing.
    /// </summary>
    public static string AsString (this string msg) { return (msg ?? "").Bold().Color(LogColors.LAWN_GREEN); }
    public static string AsBool (this string msg) { return (msg ?? "").Bold().Color(LogColors.BOOL); }
    public static string AsWarning (this string msg) { return (msg ?? "").Bold().Color(LogColors.WARN); }
    public static string AsError (this string msg) { return (msg ?? "").Bold().Color(LogColors.ERROR); }
    public static string AsInt (this string msg) { return (msg ?? "").Bold().Color(LogColors.INT); }
    public static string AsFloat (this string msg) { return (msg ?? "").Bold().Color(LogColors.FLOAT); }
    public static string AsEvent (this string msg) { return (msg ?? "").Italic().Color(LogColors.EVENT); }
    /// <summary>
    /// The chain order sets the nesting: italic is innermost, then colour, then bold, and the arrow
    /// lands outside all the tags. In the editor, "Saved" gives "▶
    /// &lt;b&gt;&lt;color=#00F8FF&gt;&lt;i&gt;Saved&lt;/i&gt;&lt;/color&gt;&lt;/b&gt;".
    /// </summary>
    public static string AsServiceEvent (this string msg) { return (msg ?? "").Italic().Color(LogColors.SERVICE_EVENT).Bold().Arrow_Left(); }
    public static string AsMethod (this string msg) { return (msg ?? "").Color(LogColors.METHOD); }
    
    public static string AsComment   (this string msg)  { return ("// " + msg).Bold().Size(12).Italic().Color(LogColors.GREEN); }
    public static string AsTodo      (this string msg)  { return ("//".Bold().Color(LogColors.LAWN_GREEN) + " TODO: " + msg).Bold().Size(12).Color(LogColors.TODO); }
    public static string Yellow      (this string msg)  {  return (msg   ?? "").Color(LogColors.YELLOW); }
    public static string Orange      (this string msg)  {  return (msg   ?? "").Color(LogColors.ORANGE); }
    public static string Green       (this string msg)  {  return (msg   ?? "").Color(LogColors.GREEN); }
    public static string LawnGreen   (this string msg)  {  return (msg   ?? "").Color(LogColors.LAWN_GREEN); }
    public static string Pink        (this string msg)  {  return (msg   ?? "").Color(LogColors.PINK); }
    public static string BabyBlue    (this string msg)  {  return (msg   ?? "").Color(LogColors.BABY_BLUE); }
    public static string White       (this string msg)  {  return (msg   ?? "").Color(LogColors.WHITE); }
    public static string Black       (this string msg)  {  return (msg   ?? "").Color(LogColors.BLACK); }
    /// <summary>
    /// global:: is required because inside this class the name Colors refers to the dictionary
    /// property, not the Colors class.
    /// </summary>
    public static string ZenlanixBlue (this string msg) {  return (msg  ?? "").Color(global::Colors.ZENLANIX_BLUE); }
    /// <summary>
    /// Every glyph helper forwards to AddPrefix, so it changes nothing outside the editor. Glyphs
    /// built with Size or Color carry their own tags, repeated count times.
    /// </summary>
    public static string Arrow_Left (this string msg, int count = 1)  { return msg .AddPrefix ("▶", count); }
    public static string Arrow_Right(this string msg, int count = 1)  { return msg .AddPrefix ("◀", count); }
    public static string Arrow_Up (this string msg, int count = 1)    { return msg .AddPrefix ("▲", count); }
    public static string Arrow_Down(this string msg, int count = 1)   { return msg .AddPrefix ("▼", count); }
    public static string Infinity (this string msg, int count = 1)    { return msg .AddPrefix ("∞".Size(16), count); }
    public static string Check_0   (this string msg, int count = 1)   { return msg .AddPrefix ("✓", count); }
    public static string Check_1   (this string msg, int count = 1)   { return msg .AddPrefix ("✔", count); }
    public static string X         (this string msg, int count = 1)   { return msg.AddPrefix ("✖", count); }
    public static string Plus      (this string msg, int count = 1)   {  return msg .AddPrefix ("✚", count); }
    public static string Target    (this string msg, int count = 1)   {  return msg .AddPrefix ("◉", count); }
    public static string Nuke      (this string msg, int count = 1)   { return msg .AddPrefix( "☢".Size(16).Color("yellow"), count); }
    public static string In        (this string msg, int count = 1)   { return msg.AddPrefix ("◐", count); }
    public static string Out       (this string msg, int count = 1)   { return msg .AddPrefix ("◑", count); }
    public static string Recycle   (this string msg, int count = 1)   { return msg .AddPrefix ("♻".Size(16).Color("#75A74A"), count); }
    public static string Recycle_1 (this string msg, int count = 1)   { return msg .AddPrefix ("♳".Size(18), count); }
    public static string Recycle_2 (this string msg, int count = 1)   { return msg .AddPrefix ("♴".Size(18), count); }
    public static string Recycle_3 (this string msg, int count = 1)   { return msg .AddPrefix ("♵".Size(18), count); }
    public static string Recycle_4 (this string msg, int count = 1)   { return msg .AddPrefix ("♶".Size(18), count); }
    public static string Recycle_5 (this string msg, int count = 1)   { return msg .AddPrefix ("♷".Size(18), count); }
    public static string Recycle_6 (this string msg, int count = 1)   { return msg .AddPrefix ("♸".Size(18), count); }
    public static string Recycle_7 (this string msg, int count = 1)   { return msg .AddPrefix ("♹".Size(18), count); }

    /// <summary>
    /// Adds one space, then count copies of value in front: "Go" with "▶" and a count of 2 gives
    /// "▶▶ Go". A count of zero or less adds only the space, and a null msg yields the space plus
    /// the glyphs.
    /// </summary>
    public static string AddPrefix(this string msg, string value, int count = 1)
    {
        // Application.isEditor is false in player builds, where msg comes back as given, without
        // the added space.
        if(!Application.isEditor)
            return msg;
        
        msg = " " + msg;
        for(int i = 0; i < count; i++)
            msg = value + msg;
        return msg;
    }
    
    static string Style(string msg, string clr, bool bold = false, bool italics = false, bool cssFrieldly = false)
    {
        return msg;
    }
    
    /// <summary>
    /// Backing table for every LogColors lookup in this class. Values go straight into color tags
    /// and into the parser in GetRandomColor, so the named entries "orange", "yellow" and "magenta"
    /// pass through as names rather than hex.
    /// </summary>
    static Dictionary<LogColors, string> _colors = new()
                                                   {
                                                       { LogColors.BOOL, "#23B9FF" },
                                                       { LogColors.TODO, "#84CAF5" },
                                                       { LogColors.EVENT, "#D0FF45" },
                                                       { LogColors.FLOAT, "#FF8000" },
                                                       { LogColors.INT, "#FF8000" },
                                                       { LogColors.METHOD, "#E281FF" },
                                                       { LogColors.NORMAL, "#CFCFCF" },
                                                       { LogColors.PROPERTY, "#FF00CE" },
                                                       { LogColors.SERVICE_EVENT, "#00F8FF" },
                                                       { LogColors.STRING, "#00FF15" },
                                                       { LogColors.ERROR, "#FF4422" },
                                                       { LogColors.WARN, "#FFA300" },
                                                       { LogColors.WHITE, "#FFFFFF" },
                                                       { LogColors.RED, "#FF0000" },
                                                       { LogColors.BLACK, "#000000" },
                                                       { LogColors.BLUE, "#1E90FF" },
                                                       { LogColors.BLUE_RICH, "#005599" },
                                                       { LogColors.BLUE_SKY, "#00AAFF" },
                                                       { LogColors.BABY_BLUE, "#AFF8FF" },
                                                       { LogColors.STRONG_BLUE, "#4984FF" },
                                                       { LogColors.GREEN, "#00FF00" },
                                                       { LogColors.LIME_GREEN, "#E4FF00" },
                                                       { LogColors.LAWN_GREEN, "#7CFC00" },
                                                       { LogColors.ORANGE, "orange" },
                                                       { LogColors.BURNT_ORANGE, "#FFBE33" },
                                                       { LogColors.TEAL, "#05eff7" },
                                                       { LogColors.YELLOW, "yellow" },
                                                       { LogColors.MAGENTA, "magenta" },
                                                       { LogColors.PINK, "#FF1493" },
                                                       { LogColors.ZENLANIX_BLUE, "#02AFFE" }
                                                   };
}

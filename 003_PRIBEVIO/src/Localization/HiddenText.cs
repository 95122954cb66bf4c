// Stand-in for the hidden log texts that DeviceBase's requests write (Localization.t / .a). The
// texts are not in the code and are not reconstructed: each accessor gives a blank piece.
namespace Localization
{
    /// <summary>
    /// A log text piece; am() yields its text.
    /// </summary>
    internal sealed class HiddenText
    {
        internal string am()
        {
            return string.Empty;
        }
    }

    internal static class a
    {
        /// <summary>
        /// Returns the very instance it is given, so a.f(x).am() equals x.am().
        /// </summary>
        internal static HiddenText f(HiddenText text)
        {
            return text;
        }
    }

    internal static class t
    {
        /// <summary>
        /// Every accessor returns this one shared instance, so any two pieces are the same object.
        /// </summary>
        private static readonly HiddenText blank = new HiddenText();
        /// <summary>
        /// The accessors differ only by name; call sites pick them by name, so renaming one breaks
        /// its callers.
        /// </summary>
        internal static HiddenText R() { return blank; }
        internal static HiddenText S() { return blank; }
        internal static HiddenText T() { return blank; }
        internal static HiddenText U() { return blank; }
        internal static HiddenText V() { return blank; }
        internal static HiddenText W() { return blank; }
        internal static HiddenText X() { return blank; }
        internal static HiddenText Y() { return blank; }
        internal static HiddenText Z() { return blank; }
        internal static HiddenText aA() { return blank; }
        internal static HiddenText aB() { return blank; }
        internal static HiddenText aC() { return blank; }
        internal static HiddenText aD() { return blank; }
        internal static HiddenText aE() { return blank; }
        internal static HiddenText aF() { return blank; }
        internal static HiddenText aG() { return blank; }
        internal static HiddenText aH() { return blank; }
        internal static HiddenText aI() { return blank; }
        internal static HiddenText aJ() { return blank; }
        internal static HiddenText aK() { return blank; }
        internal static HiddenText aL() { return blank; }
        internal static HiddenText aM() { return blank; }
        internal static HiddenText aN() { return blank; }
        internal static HiddenText aO() { return blank; }
        internal static HiddenText aP() { return blank; }
        internal static HiddenText aQ() { return blank; }
        internal static HiddenText aR() { return blank; }
        internal static HiddenText aS() { return blank; }
        internal static HiddenText aT() { return blank; }
        internal static HiddenText aa() { return blank; }
        internal static HiddenText ab() { return blank; }
        internal static HiddenText ac() { return blank; }
        internal static HiddenText ad() { return blank; }
        internal static HiddenText ae() { return blank; }
        internal static HiddenText af() { return blank; }
        internal static HiddenText ag() { return blank; }
        internal static HiddenText ah() { return blank; }
        internal static HiddenText ai() { return blank; }
        internal static HiddenText aj() { return blank; }
        internal static HiddenText ak() { return blank; }
        internal static HiddenText al() { return blank; }
        /// <summary>
        /// This am() is a static accessor on t, separate from the instance method HiddenText.am().
        /// </summary>
        internal static HiddenText am() { return blank; }
        internal static HiddenText an() { return blank; }
        internal static HiddenText ao() { return blank; }
        internal static HiddenText at() { return blank; }
        internal static HiddenText au() { return blank; }
        internal static HiddenText av() { return blank; }
        internal static HiddenText aw() { return blank; }
        internal static HiddenText ax() { return blank; }
        internal static HiddenText ay() { return blank; }
        internal static HiddenText az() { return blank; }
        internal static HiddenText r() { return blank; }
        internal static HiddenText s() { return blank; }
        // DeviceBase names this one t(), which C# does not allow inside a class named t.
        internal static HiddenText t_() { return blank; }
        internal static HiddenText u() { return blank; }
        internal static HiddenText v() { return blank; }
        internal static HiddenText w() { return blank; }
        internal static HiddenText x() { return blank; }
    }
}

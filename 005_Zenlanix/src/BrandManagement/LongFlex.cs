namespace BrandManagement
{
    /// <summary>
    /// All flex types of long part.
    /// </summary>
    public enum LongFlex
    {
        Regular = 0,
        Stiff = 1,
        ExtraStiff = 2,
        Senior = 3,
        Ladies = 4
    }
}

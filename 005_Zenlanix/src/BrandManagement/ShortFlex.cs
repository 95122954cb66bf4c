namespace BrandManagement
{
    /// <summary>
    /// All flex types of short part.
    /// </summary>
    public enum ShortFlex
    {
        R = 0,
        S = 1,
        X = 2,
        A = 3,
        L = 4,
    }
}

namespace SelmeDex.Apis
{
    /// <summary>
    /// Declaration order sets the values. PRODUCTION is 0, which is also the default.
    /// </summary>
    public enum ZenlanixApiType
    {
        PRODUCTION,
        DEV,
        TEST
    }
}

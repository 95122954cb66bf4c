namespace SelmeDex.Apis
{
    /// <summary>
    /// Declaration order sets the values. PRODUCTION is 0, which is also the default.
    /// WebAPI and WebSocket name the transport the app asks for; this build has only the REST
    /// client, so both go to the Dev API like any value other than PRODUCTION or TEST.
    /// </summary>
    public enum ZenlanixApiType
    {
        PRODUCTION,
        DEV,
        TEST,
        WebAPI,
        WebSocket
    }
}

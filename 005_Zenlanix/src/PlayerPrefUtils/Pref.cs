/*
 * Keys for stored player preferences, covering login, quit handling, recovery, logout and tiles.
 */
namespace PlayerPrefUtils
{
    public enum Pref
    {
        IsLoggedInWithDevice,
        OfflineLogout,
        LastQuit,
        QuitHandled,
        Recovery,
	    LogOut,
	    ShowTiles, 
	    TilesPosition
    }
}

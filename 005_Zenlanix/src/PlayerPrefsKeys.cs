/// <summary>
/// Central string keys, all static readonly, for stored licensing data: the license key,
/// expiration, tracking id, last-online time, credentials, full name and device subscription level.
/// It also holds a parallel PFE-prefixed set and the saved position of the data tile drag bar.
/// </summary>
public class PlayerPrefsKeys
{
    public static readonly string LicenseKeyKey = "LicensingKey";
    public static readonly string ExpirationKey = "LicensingExpiration";
    public static readonly string TrackingIDKey = "LicensingTracking";
    public static readonly string LastOnlineKey = "LicensingLastOnline";
    public static readonly string UsernameKey = "LicensingUsername";
    public static readonly string PasswordKey = "LicensingPassword";
    public static readonly string FullNameKey = "LicensingFullName";
    public static readonly string DeviceSubscriptionLevel = "LicensingDeviceSubscriptionLevel";

    public static readonly string PFELicenseKeyKey = "PFELicensingKey";
    public static readonly string PFEExpirationKey = "PFELicensingExpiration";
    public static readonly string PFETrackingIDKey = "PFELicensingTracking";
    public static readonly string PFELastOnlineKey = "PFELicensingLastOnline";

    public static readonly string DataTileDragBarPosition = "DataTilesDragBarPosition";

}

using System;

namespace SytaTra.Models.Account;

/// <summary>
/// Login request. SoftwareVersion and ConnectionChannel have defaults, so leaving them unset still
/// sends values.
/// </summary>
public class LoginParams
{
    /// <summary>
    /// User email or username for login
    /// </summary>
    public string Login { get; set; }

    /// <summary>
    /// Account password
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// Application launching the login.  Currently "LPro" for LaunchPro or "FSX"
    /// </summary>
    public string CallerApplication { get; set; }

    /// <summary>
    /// Version number of the calling application, e.g. 9.4.5.2
    /// </summary>
    public string SoftwareVersion { get; set; } = "1.0.0";

    /// <summary>
    /// Connection channel as defined by Launch Monitor library. In most cases this should be "USB"
    /// </summary>
    public string ConnectionChannel { get; set; } = "USB";

    /// <summary>
    /// This value is only required for TPS application logins.  It is not required or used for other login parameters.
    /// </summary>
    public Guid LicenseActivationGuid { get; set; } = Guid.Empty;
}

namespace SytaTra.Models.Account;

/// <summary>
/// Registration request; Handedness defaults to "R" when not set.
/// </summary>
public class RegisterParams
{
    /// <summary>
    /// First name of user
    /// </summary>
    public string FirstName { get; set; }

    /// <summary>
    /// Last name of user
    /// </summary>
    public string LastName { get; set; }

    /// <summary>
    /// Email address of the user
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// Username the user has chosen. Used to log in and display when they share their activity.
    /// This package currently requires the username to have unique values.
    /// </summary>
    public string Username { get; set; }

    /// <summary>
    /// Password for account - no restrictions applied at this time
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// Application launching the login.  Currently "LPro" for LaunchPro or "FSX"
    /// </summary>
    public string CallerApplication { get; set; }

    /// <summary>
    /// 'R'/'L' or 'right'/'left'
    /// </summary>
    public string Handedness { get; set; } = "R";

}

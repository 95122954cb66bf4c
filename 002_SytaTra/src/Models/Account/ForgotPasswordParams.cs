namespace SytaTra.Models.Account;

/// <summary>
/// Request to start a password reset for an email.
/// </summary>
public class ForgotPasswordParams
{
    /// <summary>
    /// Email address subscriber used when registering with FSXLive
    /// </summary>
    public string EmailAddress { get; set; }
}

namespace SytaTra.Models.Account;

/// <summary>
/// Reply text when the request succeeds.
/// </summary>
public class ForgotPasswordResult
{
    /// <summary>
    /// Returns message, if no error
    /// </summary>
    public string Message { get; set; }
}

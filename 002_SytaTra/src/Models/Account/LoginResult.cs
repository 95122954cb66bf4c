using System;

namespace SytaTra.Models.Account;

/// <summary>
/// Holds the token later requests must pass as AuthorizationToken.
/// </summary>
public class LoginResult
{
    /// <summary>
    /// Authorization token used to validate access after login
    /// </summary>
    public Guid AuthorizationToken { get; set; }
}

using System;

namespace SytaTra.Models.Account;

/// <summary>
/// Request for account details; Username may be null to use the token's own account.
/// </summary>
public class GetUserInfoParams
{
    /// <summary>
    /// Login for the requested account, if null, uses the account for the AuthorizationToken provided
    /// </summary>
    public string Username { get; set; }

    /// <summary>
    /// Authorization token from a prior successful call to AccountService.Login()
    /// </summary>
    public Guid AuthorizationToken { get; set; }
}

using System;

namespace SytaTra.Models.Account;

/// <summary>
/// Profile update; Handedness has no default here, unlike RegisterParams.
/// </summary>
public class UpdateUserParams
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
    /// Phone Number - Not implemented yet
    /// </summary>
    public string PhoneNumber { get; set; }

    /// <summary>
    /// Handedness - 'R'/'L' or 'right'/'left'
    /// </summary>
    public string Handedness { get; set; }

    /// <summary>
    /// Authorization token for logged in user
    /// </summary>
    public Guid AuthorizationToken { get; set; }
}

using System;

namespace SytaTra.Models.Account;

/// <summary>
/// Avatar upload; the image is sent as Base64 text with the user's token.
/// </summary>
public class UpdateUserAvatarParams
{
    /// <summary>
    /// Base64 encoded string of an image
    /// </summary>
    public string AvatarContent { get; set; }

    /// <summary>
    /// Token from logged in user
    /// </summary>
    public Guid AuthorizationToken { get; set; }
}

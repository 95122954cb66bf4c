namespace SytaTra.Models.Account;

/// <summary>
/// Account details. Dates such as LastLogin, Created and Deleted arrive as strings and need
/// parsing.
/// </summary>
public class GetUserInfoResult
{
    /// <summary>
    /// UserID number for user
    /// </summary>
    public int UserID { get; set; }

    /// <summary>
    /// Guid that represents the user
    /// </summary>
    public string UserGuid { get; set; }

    /// <summary>
    /// Username the user has chosen. It can be whatever they want as it didn't have to be unique.
    /// </summary>
    public string Username { get; set; }

    /// <summary>
    /// Email address of the user
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// First name of user
    /// </summary>
    public string FirstName { get; set; }

    /// <summary>
    /// Last name of user
    /// </summary>
    public string LastName { get; set; }

    /// <summary>
    /// FullName of user
    /// </summary>
    public string FullName { get; set; }

    /// <summary>
    /// Account has been activated. Should always be true as we don't allow login unless
    /// it is activated.
    /// </summary>
    public bool Activated { get; set; }

    /// <summary>
    /// Text of where the account was registered
    /// </summary>
    public string RegisteredFrom { get; set; }

    /// <summary>
    /// Number of times account has logged in
    /// </summary>
    public int LoginsCount { get; set; }

    /// <summary>
    /// DateTime of the last login
    /// </summary>
    public string LastLogin { get; set; }

    /// <summary>
    /// Not implemented - Enum of how alerts are sent to them
    /// </summary>
    public string NotificationMethod { get; set; }

    /// <summary>
    /// Not implemented - Phone number used for alerts
    /// </summary>
    public string PhoneNumber { get; set; }

    /// <summary>
    /// What avatar or badge to display by user's name
    /// </summary>
    public string AvatarImagePath { get; set; }

    /// <summary>
    /// Not implemented - Year of Birth of user
    /// </summary>
    public int? YearOfBirth { get; set; }

    /// <summary>
    /// Not implemented - Gender of user
    /// </summary>
    public string Gender { get; set; }

    /// <summary>
    /// Showing the Zipcode
    /// </summary>
    public string ZipCode { get; set; }

    /// <summary>
    /// Not implemented - Country name
    /// </summary>
    public string Country { get; set; }

    /// <summary>
    /// Based on a number of items and varies between units. Currently incomplete.
    /// </summary>
    public bool SharingReady { get; set; }

    /// <summary>
    /// LookUp for the next few items. Not implemented yet.
    /// </summary>
    public int? PlayerLevelID { get; set; }

    /// <summary>
    /// LookUp for the next few items. Not implemented yet.
    /// </summary>
    public int? DivisionID { get; set; }

    /// <summary>
    /// User's handicap as a string
    /// </summary>
    public string Handicap { get; set; }

    /// <summary>
    /// Text value, not a bool.
    /// </summary>
    public string Blocked { get; set; }

    /// <summary>
    /// Creation DateTime of user
    /// </summary>
    public string Created { get; set; }

    /// <summary>
    /// Deleted DateTime of user
    /// </summary>
    public string Deleted { get; set; }

    /// <summary>
    /// Users PlayerLevel, implemented later
    /// </summary>
    public string PlayerLevel { get; set; }

    /// <summary>
    /// Users Division, implemented later
    /// </summary>
    public string Division { get; set; }

    /// <summary>
    /// Users Handedness, implemented later
    /// </summary>
    public string Handedness { get; set; }
}

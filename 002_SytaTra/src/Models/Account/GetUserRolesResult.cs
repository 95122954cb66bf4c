using System.Collections.Generic;

namespace SytaTra.Models.Account;

/// <summary>
/// A list of Roles the user has been added to
/// </summary>
public class GetUserRolesResult : List<string>
{
}

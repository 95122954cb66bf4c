/// <summary>
/// Plain data holder that pairs a username with its token.
/// </summary>
public class LoggedInUsers
{
    public string Username { get; set; }
    public string Token { get; set; }
}

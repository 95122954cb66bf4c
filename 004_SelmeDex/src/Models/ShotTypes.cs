namespace SelmeDex.Models
{
    /// <summary>
    /// ClubSync always sends DEFAULT.
    /// </summary>
    public enum ShotTypes
    {
        DEFAULT,
        SKILLSCHALLENGE
    }
}

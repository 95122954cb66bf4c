namespace SelmeDex.Models
{
    /// <summary>
    /// ClubSync always sends DEFAULT. NotFSXLive shots are stored locally only and never queued
    /// for the cloud: the app that adds them uploads its sessions itself.
    /// </summary>
    public enum ShotTypes
    {
        DEFAULT,
        SKILLSCHALLENGE,
        NotFSXLive
    }
}

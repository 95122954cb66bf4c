/*
 * Records which stored shot to send, using its shot, session and player keys, together with the
 * caller application name and a shot type. All members are public fields. The parameterless
 * constructor leaves the keys at 0, CallerApplication null and type at ShotTypes.DEFAULT.
 */
using SelmeDex.Apis.SkillsChallenge;
using SelmeDex.Models;

namespace SelmeDex.Sync
{
    public class SendBallOrClubSyncCommand
    {
        public int ShotPrimaryKey;
        public int SessionPrimaryKey;
        public int PlayerPrimaryKey;
        public string CallerApplication;
        /// <summary>
        /// The field initializer and the constructor's optional parameter use the same default, so
        /// both ways of building the object agree.
        /// </summary>
        public ShotTypes type = ShotTypes.DEFAULT;

        public SendBallOrClubSyncCommand()
        {
        }

        /// <summary>
        /// Parameters share the field names, so every assignment uses this.
        /// </summary>
        public SendBallOrClubSyncCommand(int ShotPrimaryKey, int SessionPrimaryKey, int PlayerPrimaryKey, string CallerApplication, ShotTypes type = ShotTypes.DEFAULT)
        {
            this.ShotPrimaryKey = ShotPrimaryKey;
            this.SessionPrimaryKey = SessionPrimaryKey;
            this.PlayerPrimaryKey = PlayerPrimaryKey;
            this.CallerApplication = CallerApplication;
            this.type = type;
        }
    }
}

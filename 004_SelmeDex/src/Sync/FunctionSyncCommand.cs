/*
 * Data holders for queued deletions. DeleteSessionCommand names a session by local id, player and
 * GUID. DeleteShotSyncCommand names a shot by its local keys and its GUID. Both have a
 * parameterless constructor so that a serializer can create an instance before filling its
 * members.
 */
namespace SelmeDex.Sync
{
    public class DeleteSessionCommand
    {
        public int SessionId { get; set; }
        public int PlayerId { get; set; }
        /// <summary>
        /// A public field rather than a property, unlike the two ids above.
        /// </summary>
        public string SessionGUID;

        public DeleteSessionCommand()
        {
        }

        public DeleteSessionCommand(int sessionId, int playerId, string SessionGUID)
        {
            SessionId = sessionId;
            PlayerId = playerId;
            // The parameter shares the field's name, so this is needed to reach the field.
            this.SessionGUID = SessionGUID;
        }
    }

    public class DeleteShotSyncCommand
    {
        /// <summary>
        /// The three primary keys are ints that default to 0 when built with the empty constructor.
        /// </summary>
        public int ShotPrimaryKey { get; set; }
        public int SessionPrimaryKey { get; set; }
        public int PlayerPrimaryKey { get; set; }
        public string ShotGuid { get; set; }

        public DeleteShotSyncCommand()
        {
        }

        public DeleteShotSyncCommand(int shotPrimaryKey, int sessionPrimaryKey, int playerPrimaryKey, string ShotGuid)
        {
            ShotPrimaryKey = shotPrimaryKey;
            SessionPrimaryKey = sessionPrimaryKey;
            PlayerPrimaryKey = playerPrimaryKey;
            // The parameter ShotGuid shadows the property, so this is needed here.
            this.ShotGuid = ShotGuid;
        }
    }
}

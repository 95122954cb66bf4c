/*
 * Carries one pending session update: local session id, player id, session guid, and the new name
 * and notes.
 */
namespace SelmeDex.Sync
{
    public class UpdateSessionCommand
    {
        public int sessionId { get; set; }
        public int playerId { get; set; }
        public string sessionGuid { get; set; }
        public string name { get; set; }
        public string notes { get; set; }

        /// <summary>
        /// The parameterless constructor leaves every property at its default for code that fills
        /// them in afterwards.
        /// </summary>
        public UpdateSessionCommand()
        {

        }

        public UpdateSessionCommand(int sessionId, int playerId, string sessionGuid, string name, string notes)
        {
            this.sessionId = sessionId;
            this.playerId = playerId;
            this.sessionGuid = sessionGuid;
            this.name = name;
            this.notes = notes;
        }
    }
}

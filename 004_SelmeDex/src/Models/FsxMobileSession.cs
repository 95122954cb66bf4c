/*
 * Binds the generic Session to FsxMobileShot and overrides PlayerForeignKey only to tag it as a
 * foreign key to FsxLivePlayer.
 */
using SelmeDex.Models;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SelmeDex.Models
{
    public class FsxMobileSession : Session<FsxMobileSession, FsxMobileShot>
    {
        [ForeignKey(typeof(FsxLivePlayer<FsxMobileSession,FsxMobileShot>))]
        public override int PlayerForeignKey { get => base.PlayerForeignKey; set => base.PlayerForeignKey = value; }
    }
}

using SelmeDex.Models;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Linq;

namespace SelmeDex.Models
{
    /// <summary>
    /// Shared shot row. The two type parameters keep the session link and storage typed to the
    /// app's own session and shot subclasses.
    /// </summary>
    [Preserve]
    public class Shot<TSessionModel,TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        [Preserve]
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Ignored at this level. Subclasses override it only to attach a ForeignKey to their own
        /// session type, and the session property relies on that key. Reading a shot with children
        /// loads its session, but writes do not cascade.
        /// </summary>
        [Ignore]
        public virtual int SessionForeignKey { get; set; }

        /// <summary>
        /// Id of the session this shot was made in. Empty if the player is using Session Start Async
        /// </summary>
        public string SessionID;

        /// <summary>
        /// Application making the API call. Cannot be "Ladder".
        /// </summary>
        public string CallerApplication;

        /// <summary>
        /// Name of the launch monitor device
        /// </summary>
        public string DeviceName;

        /// <summary>
        /// Serial number of the launch monitor device
        /// </summary>
        public string SerialNumber;

        /// <summary>
        /// Firmware Version of the launch monitor device
        /// </summary>
        public string FirmwareVersion;

        /// <summary>
        /// Hardware Version of the launch monitor device
        /// </summary>
        public string HardwareVersion;

        /// <summary>
        /// ID of the BallTypes
        /// </summary>
        public string BallTypeID;

        /// <summary>
        /// Ball Name of the shot
        /// </summary>
        public string BallName;

        /// <summary>
        /// The date for which the shot was made
        /// </summary>
        public string ShotDate;

        /// <summary>
        /// Id of the Bay the shot was made on
        /// </summary>
        public string BayId;
        //
        // Summary:
        //     The shot's session
        //
        // Value:
        //     The session.
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        [Preserve]
        public TSessionModel session { get; set; }

        /// <summary>
        /// The auto-incrementing ID for the current shot
        /// </summary>
        public int ShotID { get; set; }

        /// <summary>
        /// The shots unique identifying GUID
        /// </summary>
        public string ShotGuid { get; set; }

        /// <summary>
        /// The ID of the user who performed the shot
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// The date the shot was first created
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The ID of the Club Type
        /// </summary>
        public string ClubTypeID { get; set; }

        /// <summary>
        /// The name of the club that produced the shot
        /// </summary>
        public string ClubName { get; set; }

        /// <summary>
        /// The shot type
        /// </summary>
        public string ShotType { get; set; }

        /// <summary>
        /// The shot's ball data
        /// </summary>
        [TextBlob("BallDataJson")]
        public BallData BallData { get; set; }

        /// <summary>
        /// Backing column for BallData's TextBlob, which names it by string. It must stay public
        /// and keep this exact name, or the data is not stored.
        /// </summary>
        [Preserve]
        public string BallDataJson { get; set; }

        /// <summary>
        /// The shot's club data
        /// </summary>
        [TextBlob("ClubDataJson")]
        public ClubData ClubData { get; set; }

        /// <summary>
        /// Backing column for ClubData's TextBlob. Renaming it breaks the link.
        /// </summary>
        [Preserve]
        public string ClubDataJson { get; set; }

        [TextBlob("PuttBallDataJson")]
        public PuttBallData PuttBallData { get; set; }

        /// <summary>
        /// Backing column for PuttBallData's TextBlob. Renaming it breaks the link.
        /// </summary>
        [Preserve]
        public string PuttBallDataJson { get; set; }

        [TextBlob("SkillsChallengeDataJson")]
        public SkillsChallengeData SkillsChallengeData { get; set; }

        /// <summary>
        /// Backing column for SkillsChallengeData's TextBlob. Renaming it breaks the link.
        /// </summary>
        [Preserve]
        public string SkillsChallengeDataJson { get; set; }

        public int ShotNumber { get; set; }

        /// <summary>
        /// The id of the shot from the device
        /// </summary>
        public int ShotIDFromDevice { get; set; }
    }

    public class FsxMobileShot : Shot<FsxMobileSession, FsxMobileShot>
    {
        /// <summary>
        /// The base property is ignored, so this override is the session key that gets mapped.
        /// </summary>
        [ForeignKey(typeof(FsxMobileSession))]
        public override int SessionForeignKey { get => base.SessionForeignKey; set => base.SessionForeignKey = value; }
        /// <summary>
        /// Starts at float.MaxValue, so an unset distance compares greater than any measured
        /// distance.
        /// </summary>
        public float DistanceToPin { get; set; } = float.MaxValue;
    }
}

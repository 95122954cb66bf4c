/*
 * One recorded shot as stored in SQLite: club, ball, altimeter and normalization values are kept
 * as JSON text in companion string columns, and several runtime-only values are left out of the
 * table. A shot links to a shot group and a session through foreign keys, can be built by copying
 * any IShot, raises OnEnabled when its Enabled flag flips, and can test whether it landed within
 * its target radius.
 */
using System;
using System.Collections.Generic;
using Zenlanix;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.Extensions;
using Zenlanix.ShotProcessing;
using Zenlanix.ShotTree;
using PRIBEVIO;
using Newtonsoft.Json;
using SelmeDex.Models;
using SQLite;
using SQLiteNetExtensions.Attributes;
using UnityEngine;

[System.Serializable]
public class PerformanceShot : Shot<PerformanceSession, PerformanceShot>, IChildData, IShot
{
    /// <summary>
    /// Used with UTC handling to format ShotDate in the copying constructor.
    /// </summary>
    private const string DateFormat = "yyyy-MM-ddTH:mm:ss.fffZ";
    /// <summary>
    /// Public delegate field invoked with the shot and the new Enabled value only when that value
    /// actually changes.
    /// </summary>
    public EventHandler<bool> OnEnabled;
    private bool isEnabled = true;
    public bool IsStatic { get; set; } = true;
    [Ignore]
    public SerializableVector3 ImpactOffset { get; set; } = new SerializableVector3(430f, 0.0508f, 245f);

    [Obsolete] public BaseNavigatorItem NavigatorItem;
    
    public ShotItemComponent m_MyShotComponent;

    public PerformanceShot() : base()
    {
    }

    /// <summary>
    /// Copies measured data from another shot; the position and velocity lists are assigned, so
    /// both shots share the same list objects.
    /// </summary>
    public PerformanceShot(IShot shot)
    {
        Guid = shot.Guid;
        ShotDeviceNumber = shot.ShotDeviceNumber;
        BallData = shot.BallData;
        ClubData = shot.ClubData;
        AltimeterData = shot.AltimeterData;
        ProjectilePositions = shot.ProjectilePositions;
        ProjectileVelocities = shot.ProjectileVelocities;
        ImpactOffset = shot.ImpactOffset;
        SpinAxisDegrees = shot.SpinAxisDegrees;
        SpinProcessed = shot.SpinProcessed;
        ClubProcessed = shot.ClubProcessed;
        EndpointAfterRolling = shot.EndpointAfterRolling;

        var dateSetting = new JsonSerializerSettings
        {
            DateFormatString = DateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };

        // For backwards compatibility
        ClubTypeID = "1";
        // Created and ShotDate come from two separate UtcNow reads, so they can differ by a tiny
        // amount.
        Created = DateTime.UtcNow;
        // SerializeObject produces a JSON string literal, so ShotDate holds the formatted date
        // with its enclosing quotes.
        ShotDate = JsonConvert.SerializeObject(DateTime.UtcNow, dateSetting);

        // isEnabled already starts true, so this assignment raises no OnEnabled event.
        Enabled = true;
        TargetHit = shot.TargetHit;
    }

    #region database props

    [ForeignKey(typeof(PerformanceSession))]
    public override int SessionForeignKey { get => base.SessionForeignKey; set => base.SessionForeignKey = value; }

    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
    public ShotGroup ShotGroup { get; set; }

    [ForeignKey(typeof(ShotGroup))]
    public int ShotGroupForeignKey { get; set; }

    /// <summary>
    /// Marked Ignore, so the flag is not stored and every shot read from the database starts
    /// enabled.
    /// </summary>
    [Ignore]
    public bool Enabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled != value)
            {
                isEnabled = value;
                OnEnabled?.Invoke(this, isEnabled);
            }
        }
    }

    #region Normalization

    /// <summary>
    /// TextBlob serializes this value into BallNormalizationDataJson, which is the column actually
    /// stored.
    /// </summary>
    [TextBlob(nameof(BallNormalizationDataJson))]
    public SelmeDex.Models.BallData BallNormalizationData { get; set; }

    [PreserveAttribute]
    public string BallNormalizationDataJson { get; set; }

    #endregion

    #region TargetData

    public bool UsesTargetPractice { get; set; }
    public float TargetPosition { get; set; }
    public float TargetRadius { get; set; }
    public bool TargetHit { get; set; }
    public float RandomizedDistance { get; set; }
    public float RandomizedRadius { get; set; }

    #endregion

    public bool RightHanded { get; set; }

    #region AltimeterData

    [TextBlob(nameof(AltimeterDataJson))]
    public AltimeterData AltimeterData { get; set; }

    public string AltimeterDataJson { get; set; }

    #endregion

    #region Launch Monitor & Impact Data

    [Ignore]
    public List<SerializableVector3> ProjectilePositions { get; set; }

    [Ignore]
    public List<SerializableVector3> ProjectilePositionsNormalization { get; set; }

    [Ignore]
    public List<SerializableVector3> ProjectileVelocities { get; set; }

    [Ignore]
    public SerializableVector3 EndpointAfterRolling { get; set; }

    [TextBlob(nameof(FaceToPathJson))]
    public float FaceToPath { get; set; }
    public string FaceToPathJson { get; set; }

    [TextBlob(nameof(ClubJson))]
    public Club Club { get; set; }

    public string ClubJson { get; set; }

    [TextBlob(nameof(BallJson))]
    public Ball Ball { get; set; }

    public string BallJson { get; set; }

    [TextBlob(nameof(SpinAxisDegreesJson))]
    public float SpinAxisDegrees { get; set; }
    public float SpinAxisDegreesNormalization { get; set; }
    public string SpinAxisDegreesJson { get; set; }

    public bool SpinProcessed { get; set; }

    public bool ClubProcessed { get; set; }

    public UInt32 ShotDeviceNumber { get; set; }

    [Ignore]
    public Guid Guid { get; set; }

    #endregion

    #endregion

    public IGroupData<IChildData> GetParent()
    {
        return ShotGroup;
    }

    /// <summary>
    /// DistanceToTarget comes back in the user's display units; for imperial display it is
    /// converted to metric before comparing with TargetRadius. A shot exactly on the radius counts
    /// as inside: radius 5 and distance 5 give true.
    /// </summary>
    public bool IsShotInGreen()
    {
        var targetRadius = TargetRadius;
        var distanceToTargetCenter = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(this,
                    Zenlanix.UnitDisplay.ShotParameter.DistanceToTarget).GetValue();
        if (ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits ==
            Zenlanix.UnitDisplay.UnitSystem.Imperial)
        {
            distanceToTargetCenter = FSXMath.UnitConversion.ImperialToMetric(distanceToTargetCenter);
        }

        if (distanceToTargetCenter <= targetRadius) return true;

        return false;
    }

    /// <summary>
    /// Explicit IShot members that read and write the base class's BallData and ClubData.
    /// </summary>
    SelmeDex.Models.BallData IShot.BallData { get => base.BallData; set => base.BallData = value; }
    SelmeDex.Models.ClubData IShot.ClubData { get => base.ClubData; set => base.ClubData = value; }
}

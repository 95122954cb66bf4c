/*
 * Holds the shot-group settings in effect as one Configuration value and converts between that
 * value and ShotGroup objects. The constructor seeds Current with defaults, and callers then
 * replace it whole through either SetConfiguration overload; a null group only raises
 * ShouldCreateNewGroup. ConfigFromShot and ShotFromConfig copy the same fifteen fields in each
 * direction, so target-mode data survives a round trip. ClubType, ClubTypeName, BallName and
 * ShotsTargetMode are not carried across by either.
 */
using System;
using System.Collections.Generic;
using Zenlanix;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Tags;
using UnityEngine;
using DataSystem;

public class ShotGroupConfiguration : IShotGroupConfiguration
{
    public ShotGroupConfiguration(DataSystemFacade dataSystemFacade)
	{
		this.dataSystemFacade = dataSystemFacade;
		// Current starts from defaults (empty tag list, Driver club, TOUR ball, red), so it holds
		// a usable value before any SetConfiguration call.
		this.Current = ShotGroupConfiguration.GenerateDefault(dataSystemFacade.GetActiveSession());
	}

	public Action<ShotGroup, ShotGroupConfiguration.Configuration> OnEdit
	{
		get;
		set;
	}

	public static ShotGroupConfiguration.Configuration GenerateDefault(PerformanceSession session)
	{
		// Fields not set below keep their struct defaults: null Club and Ball, false IsTargetMode,
		// and zero target distances and radii.
		ShotGroupConfiguration.Configuration result = default(ShotGroupConfiguration.Configuration);
		result.Tags = new List<Tag>();
		result.ClubName = string.Empty;
		result.BallName = string.Empty;
		result.ClubType = (int)Club.ClubTypes.Driver;
		result.BallType = (int)Ball.BallTypes.TOUR;
		result.Color = ShotGroupConfiguration.DefaultColor;
		result.ShotGroupName = null;
		// SetConfiguration(ShotGroup) and LoadSession never assign this field, so their results
		// leave it false.
		result.IsStaticTargetMode = true;
		return result;
	}

	/// <summary>
	/// When the session has groups, i selects the group to copy and must be a valid index into
	/// ShotGroups; nothing here checks it.
	/// </summary>
	public static ShotGroupConfiguration.Configuration LoadSession(PerformanceSession session, int i = 0)
	{
		ShotGroupConfiguration.Configuration result = default(ShotGroupConfiguration.Configuration);
		if (session != null)
		{
			// A non-null session builds the result from scratch rather than from GenerateDefault.
			// If ShotGroups is empty, only Club is set, and Tags, the names and Color stay null or
			// zero.
			result.Club = new Club();
			if (session.ShotGroups.Count > 0)
			{
				// Tags is a List, so the configuration shares the group's list instead of copying
				// it, and edits made through either are seen by both.
				result.Tags = session.ShotGroups[i].Tags;
				result.ClubName = session.ShotGroups[i].ClubName;
				result.Club = session.ShotGroups[i].Club;
				result.BallType = session.ShotGroups[i].BallType;
				result.Ball = session.ShotGroups[i].Ball;
				result.Color = session.ShotGroups[i].Color;
				result.ShotGroupName = session.ShotGroups[i].Name;
			}
			return result;
		}
		return ShotGroupConfiguration.GenerateDefault(session);
	}

	/// <summary>
	/// Configuration is a struct, so this getter returns a copy; changing a field on that copy
	/// leaves Current unchanged, so assign a whole value instead.
	/// </summary>
	public ShotGroupConfiguration.Configuration Current
	{
		get;
		set;
	}

	public bool ShouldCreateNewGroup
	{
		get;
		set;
	}

	public void SetConfiguration(ShotGroupConfiguration.Configuration configuration)
	{
		this.Current = configuration;
	}

	public void SetConfiguration(ShotGroup shotGroup)
	{
		// A null group only raises ShouldCreateNewGroup and leaves Current untouched, and any
		// non-null group lowers the flag again.
		this.ShouldCreateNewGroup = (shotGroup == null);
		if (this.ShouldCreateNewGroup)
		{
			return;
		}
		// This replaces Current entirely, so every target-mode field resets to its default
		// (IsTargetMode and IsStaticTargetMode false, distances 0); ConfigFromShot keeps them.
		this.Current = new ShotGroupConfiguration.Configuration
		{
			ShotGroupName = shotGroup.Name,
			Tags = shotGroup.Tags,
			ClubName = shotGroup.ClubName,
			Club = shotGroup.Club,
			BallType = shotGroup.BallType,
			Ball = shotGroup.Ball,
			Color = shotGroup.Color
		};
	}

	/// <summary>
	/// Unlike SetConfiguration, this keeps the target mode fields.
	/// </summary>
	public ShotGroupConfiguration.Configuration ConfigFromShot(ShotGroup shotGroup)
	{
		// shotGroup must be non-null here, because only SetConfiguration(ShotGroup) handles the
		// null case.
		return new ShotGroupConfiguration.Configuration
		{
			ShotGroupName = shotGroup.Name,
			Tags = shotGroup.Tags,
			ClubName = shotGroup.ClubName,
			Club = shotGroup.Club,
			BallType = shotGroup.BallType,
			Ball = shotGroup.Ball,
			Color = shotGroup.Color,
			IsTargetMode = shotGroup.IsTargetMode,
			TargetPosition = shotGroup.TargetPosition,
			TargetMinDistance = shotGroup.TargetMinDistance,
			TargetMaxDistance = shotGroup.TargetMaxDistance,
			IsStaticTargetMode = shotGroup.IsStaticTargetMode,
			CarryTargetMode = shotGroup.CarryTargetMode,
			TargetModeRadius = shotGroup.TargetModeRadius,
			TargetModeRadiusPercentage = shotGroup.TargetModeRadiusPercentage
		};
	}

	/// <summary>
	/// Copies the configuration, including the target mode fields, back into a ShotGroup.
	/// </summary>
	public ShotGroup ShotFromConfig(ShotGroupConfiguration.Configuration config)
	{
		return new ShotGroup
		{
			Name = config.ShotGroupName,
			Tags = config.Tags,
			ClubName = config.ClubName,
			Club = config.Club,
			BallType = config.BallType,
			Ball = config.Ball,
			Color = config.Color,
			CarryTargetMode = config.CarryTargetMode,
			IsStaticTargetMode = config.IsStaticTargetMode,
			IsTargetMode = config.IsTargetMode,
			TargetPosition = config.TargetPosition,
			TargetMinDistance = config.TargetMinDistance,
			TargetMaxDistance = config.TargetMaxDistance,
			TargetModeRadius = config.TargetModeRadius,
			TargetModeRadiusPercentage = config.TargetModeRadiusPercentage
		};
	}

	public string PrintConfig(ShotGroupConfiguration.Configuration config)
	{
		// Placeholders are 0 group name, 1 club name, 2 numeric club type, 3 ball name and 4
		// numeric ball type, and a null name formats as empty text.
		return string.Format("Shot Group Configuration: {0} = club; {1}, {2} - ball; {3}, {4}", new object[]
		{
			config.ShotGroupName,
			config.ClubName,
			config.ClubType,
			config.BallName,
			config.BallType
		});
	}

    private readonly DataSystemFacade dataSystemFacade;
	/// <summary>
	/// Color.red converts implicitly to Color32 (255, 0, 0, 255) when it is assigned to
	/// Configuration.Color.
	/// </summary>
	private static readonly Color DefaultColor = Color.red;

	public struct Configuration
	{
		public override string ToString()
		{
			// Tags is formatted with List's default ToString, so the text names the list type
			// rather than listing the tags.
			return StringExtensions.AsString("ShotGroupName: " + this.ShotGroupName + ", ") + StringExtensions.AsString(string.Format("{0}: {1}, ", "Tags", this.Tags)) + StringExtensions.AsString("ClubName: " + this.ClubName + ",") + StringExtensions.AsString(" ClubTypeName: " + this.ClubTypeName + ", ") + StringExtensions.AsInt(string.Format("{0}: {1}, ", "ClubType", this.ClubType)) + StringExtensions.White(string.Format("{0}: {1}, ", "Club", this.Club)) + StringExtensions.Green(string.Format("{0}: {1}, ", "Color", this.Color)) + StringExtensions.AsBool(string.Format("{0}: {1}, ", "IsTargetMode", this.IsTargetMode)) + StringExtensions.AsString(string.Format("{0}: {1}, ", "ShotsTargetMode", this.ShotsTargetMode)) + StringExtensions.AsString(string.Format("{0}: {1}, ", "CarryTargetMode", this.CarryTargetMode)) + StringExtensions.AsFloat(string.Format("{0}: {1}, ", "TargetPosition", this.TargetPosition)) + StringExtensions.AsFloat(string.Format("{0}: {1}, ", "TargetMinDistance", this.TargetMinDistance)) + StringExtensions.AsFloat(string.Format("{0}: {1}, ", "TargetMaxDistance", this.TargetMaxDistance)) + StringExtensions.AsFloat(string.Format("{0}: {1}, ", "TargetModeRadius", this.TargetModeRadius)) + StringExtensions.AsFloat(string.Format("{0}: {1}, ", "TargetModeRadiusPercentage", this.TargetModeRadiusPercentage)) + StringExtensions.AsBool(string.Format("{0}: {1}", "IsStaticTargetMode", this.IsStaticTargetMode));
		}

		public string ShotGroupName;

		public List<Tag> Tags;

		public string ClubName;

		public string ClubTypeName;

		public string BallName;

		public int ClubType;

		public Club Club;

		public Ball Ball;

		public int BallType;

		public Color32 Color;

		public bool IsTargetMode;

		public int ShotsTargetMode;

		public bool CarryTargetMode;

		public float TargetPosition;

		public float TargetMinDistance;

		public float TargetMaxDistance;

		public float TargetModeRadius;

		public float TargetModeRadiusPercentage;

		public bool IsStaticTargetMode;
	}
}

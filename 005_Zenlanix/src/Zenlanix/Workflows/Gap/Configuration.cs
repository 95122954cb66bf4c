/*
 * Holds the gapping setup chosen in the UI: option flags, shots per club, and the selected clubs
 * and ball. Initialize copies the inspector values into the public properties and empties the club
 * selection, so it has to run before the setup is read. AdjustShotsPerClub then changes the count
 * within limits.
 */
using System.Collections.Generic;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Workflows.Gap
{
	[CreateAssetMenu(fileName = "Configuration-", menuName = "Zenlanix/Workflows/Gap/Configuration")]
	public class Configuration : ScriptableObject
	{
		[SerializeField]
		private bool autoSwitchClub;

		public bool AutoSwitchClub { get; set; }
		
		[SerializeField]
		private bool autoDiscardOutliers;

		public bool AutoDiscardOutliers { get; set; }
		
		[SerializeField]
		private bool outlierByCalculation;

		public bool OutlierByCalculation { get; set; }
		
		[SerializeField]
		private bool outlierByEfficiency;
		
		public bool OutlierByEfficiency { get; set; }
		
		[SerializeField]
		private int shotsPerClub;
		public int ShotsPerClub { get; private set; }

		public List<Club> SelectedClubs { get; set; } = new List<Club>();
		
		public Ball SelectedBall { get; set; }

		public int GetClubCount
		{
			get
			{
				return SelectedClubs.Count;
			}
		}

		public int GetTotalShots
		{
			get
			{
				// E.g. 4 clubs at 10 shots each give 40.
				return GetClubCount * ShotsPerClub;
			}
		}

		public void Initialize()
		{
			SelectedClubs.Clear();
			AutoSwitchClub = autoSwitchClub;
			AutoDiscardOutliers = autoDiscardOutliers;
			OutlierByCalculation = outlierByCalculation;
			OutlierByEfficiency = outlierByEfficiency;
			ShotsPerClub = shotsPerClub;
		}
		
		public void AdjustShotsPerClub(int amount)
		{
			// Keeps the count at 1 or above when stepping down one at a time.
			if (ShotsPerClub == 1 && amount < 0) return;
			
			ShotsPerClub += amount;
			// Keeps the total at or under 150 by stepping back one; e.g. 10 clubs going from 15 to
			// 16 shots give 160, so the count returns to 15.
			if (GetTotalShots > 150)
			{
				ShotsPerClub -= 1;
			}
		}
	}
}

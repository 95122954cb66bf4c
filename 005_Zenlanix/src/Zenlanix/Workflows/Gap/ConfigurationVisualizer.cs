/*
 * Connects the gapping setup screen to the shared Configuration asset. UI handlers set the club
 * bag, the ball, the option flags and the shots per club, and any change to the counts is shown as
 * three text values. Awake resets the configuration through Initialize before the first display.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;

namespace Zenlanix.Workflows.Gap
{
	public class ConfigurationVisualizer : MonoBehaviour, IMirroring
	{
		[SerializeField]
		private Configuration configuration;

		[SerializeField]
		private TMP_Text[] textFields;
		
		public bool IsMirror { get; set; }
		
		public void HandleOnClubBagUpdated(object obj)
		{
			ClubBag clubBag = obj as ClubBag;
			configuration.SelectedClubs = clubBag.Clubs;
			// Lowers shots per club one at a time while the total is 150 or more; e.g. 12 clubs at
			// 13 shots (156) drop to 12 shots (144) and the loop stops.
			for (int i = 0; i < configuration.GetTotalShots; i++)
			{
				if (configuration.GetTotalShots < 150)
				{
					break;
				}
				HandleOnShotsPerClubDecrease();
			}
			
			DisplayConfiguration();
		}
		
		public void HandleOnShotsPerClubIncrease()
		{
			// A mirror copy only redraws, so one click changes the shared count once.
			if (!IsMirror)
			{
				configuration.AdjustShotsPerClub(1);
			}
			DisplayConfiguration();
		}
    		
		public void HandleOnShotsPerClubDecrease()
		{
			if (!IsMirror)
			{
				configuration.AdjustShotsPerClub(-1);
			}
			DisplayConfiguration();
		}

		public void HandleOnAutoSwitchClubOn()
		{
			configuration.AutoSwitchClub = true;
		}
		
		public void HandleOnAutoSwitchClubOff()
		{
			configuration.AutoSwitchClub = false;
		}
		
		public void HandleOnAutoDiscardOutliersOn()
		{
			configuration.AutoDiscardOutliers = true;
		}
		
		public void HandleOnAutoDiscardOutliersOff()
		{
			configuration.AutoDiscardOutliers = false;
		}

		private void Awake()
		{
			configuration.Initialize();
			DisplayConfiguration();
		}

		public void HandleOnBallTypeSelected(object obj)
		{
			BallComponent ballComponent = obj as BallComponent;
			configuration.SelectedBall = ballComponent.BallSO.Ball;
		}

		private void DisplayConfiguration()
		{
			// textFields order: shots per club, club count, total shots.
			textFields[0].text = configuration.ShotsPerClub.ToString();
			textFields[1].text = configuration.GetClubCount.ToString();
			textFields[2].text = configuration.GetTotalShots.ToString();
		}
	}
}

/*
 * Shows club-type icons by switching six icon objects, one per type code from 1 to 6, on or off.
 * ShowSingleClub hides all icons and then shows the one club's icon. ShowManyClubs shows every
 * type used by a session's shot groups, and ToggleClubIcon changes one icon without touching the
 * rest. Codes outside 1 to 6 change nothing.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Tools;
using UnityEngine;

public class ViewItemClubComponent : MonoBehaviour
{
	private const int DriverType = 1;
	private const int FairwayType = 2;
	private const int HybridType = 3;
	private const int IronType = 4;
	private const int WedgeType = 5;
	private const int PutterType = 6;

	[SerializeField] private GameObject driverIcon;
	[SerializeField] private GameObject fairwayIcon;
	[SerializeField] private GameObject hybridIcon;
	[SerializeField] private GameObject ironIcon;
	[SerializeField] private GameObject wedgeIcon;
	[SerializeField] private GameObject putterIcon;

	public void ShowSingleClub(Club club)
	{
		// The null-conditional lets a null club be logged; it then ends with all icons hidden.
		Zenlanix.Tools.Logger.Log(this.transform.parent.name + " setting club ==> " + club?.ClubName);
		
		DisableAllIcons();
		EnableIcon(club);
	}

	public void ShowSingleClub(ShotGroup group)
	{
		// Unlike the Club overload, a missing group or club returns before hiding anything, so the
		// previous icons stay.
		if (group == null || group.Club == null)
			return;

		DisableAllIcons();
		EnableIcon(group.Club.ClubType);
	}
	
	public void ShowManyClubs(PerformanceSession session)
	{
		if (session == null)
			return;

		DisableAllIcons();

		// Icons are only turned on here, so a type used by several groups still shows one icon.
		foreach (ShotGroup group in session.ShotGroups)
		{
			EnableIcon(group.Club.ClubType);
		}
	}

	public void ToggleClubIcon(Club club, bool enable)
	{
		if (enable)
		{
			EnableIcon(club);
		}
		else
		{
			DisableIcon(club);
		}
	}
	
	private void EnableIcon(Club club)
	{
		if (club == null)
			return;

		EnableIcon(club.ClubType);
	}

	private void EnableIcon(int type)
	{
		// With no driver icon assigned, no icon is turned on for any type.
		if (driverIcon == null)
			return;
		
		switch(type)
		{
			case (DriverType):
				driverIcon.SetActive(true);
				break;
				
			case (FairwayType):
				fairwayIcon.SetActive(true);
				break;

			case (HybridType):
				hybridIcon.SetActive(true);
				break;

			case (IronType):
				ironIcon.SetActive(true);
				break;

			case (WedgeType):
				wedgeIcon.SetActive(true);
				break;

			case (PutterType):
				putterIcon.SetActive(true);
				break;

			default:
				break;
		}
	}

	private void DisableIcon(Club club)
	{
		if (club == null)
			return;
		
		DisableIcon(club.ClubType);
	}

	private void DisableIcon(int type)
	{
		switch(type)
		{
			case (DriverType):
				driverIcon.SetActive(false);
				break;
				
			case (FairwayType):
				fairwayIcon.SetActive(false);
				break;

			case (HybridType):
				hybridIcon.SetActive(false);
				break;

			case (IronType):
				ironIcon.SetActive(false);
				break;

			case (WedgeType):
				wedgeIcon.SetActive(false);
				break;

			case (PutterType):
				putterIcon.SetActive(false);
				break;

			default:
				break;
		}
	}

	private void DisableAllIcons()
	{
		// Unity's overloaded equality reports a destroyed component as null, so the work is
		// skipped once the object is gone.
		if (this != null)
		{
			driverIcon?.SetActive(false);
			fairwayIcon?.SetActive(false);
			hybridIcon?.SetActive(false);
			ironIcon?.SetActive(false);
			wedgeIcon?.SetActive(false);
			putterIcon?.SetActive(false);
		}
	}
}

/*
 * Shows a short code for the club of the active shot group; it refreshes through the facade's
 * active-change subscription while enabled and drops that subscription in OnDisable.
 */
using DataSystem;
using TMPro;
using UnityEngine;
using Zenject;

public class NextShotClubTypeComponent : MonoBehaviour
{
    [SerializeField] private TMP_Text text = null;
    private DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void OnEnable()
    {
        _dataSystemFacade.SubscribeToActiveChanges(HandleOnActiveArgsChanged);
    }

    private void OnDisable()
    {
        _dataSystemFacade.UnsubscribeToActiveChanges(HandleOnActiveArgsChanged);
    }

    private void HandleOnActiveArgsChanged(PerformanceAppActiveArgs args)
    {
        if (args.ActiveShotGroup != null)
        {
            int clubType = args.ActiveShotGroup.Club.ClubType;
            UpdateClubType(clubType);
        }
        else
        {
            // A null group leaves the previous text in place.
            Debug.LogError("ActiveShotGroup was null!");
        }
    }

    private enum ClubAbbreviation
    {
        DR = 1,
        FW = 2,
        H = 3,
        I = 4,
        W = 5,
        P = 6 
    }

    private void UpdateClubType(int clubType)
    {
        text.text = GetClubAbbreviationString(clubType);
    }

    private string GetClubAbbreviationString(int clubType)
    {
        // Enum formatting yields the member name, so 1 shows "DR" and 6 shows "P"; a value with no
        // member, such as 7, prints as the number "7".
        return $"{(ClubAbbreviation)clubType}";
    }
}

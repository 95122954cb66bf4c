/*
 * Creates club buttons for every club group in the library and turns the current toggle states
 * into a ClubBag event. Each group gets exactly maxNumberOfClubs button slots under
 * clubParentTransform. Real clubs fill the first slots, and leftover slots are kept as zero-scale
 * placeholders. OnClubBagChanged gathers the clubs whose toggle is on and sends them through the
 * EventRaiser on this object.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClubTypeVisualizer : MonoBehaviour
{
    public List<ClubComponent> ClubComponents { get; set; }
    public List<ClubTypeComponent> ClubTypeComponent { get; set; }
    public List<Toggle> togglesToSync { get; private set; }

    private ClubBag clubBag = new ClubBag();
    private EventRaiser clubBagEventRaiser;

    [SerializeField] private Transform clubParentTransform;
    [SerializeField] private GameObject clubTypeButtonPrefab;
    [SerializeField] private GameObject clubButtonPrefab;
    [SerializeField] private ClubLibrary clubLibrary;

    [SerializeField] private SyncEventsComponent syncEventsComponent;

    /// <summary>
    /// Sets the slot count per group. A group with 4 clubs gets 11 buttons: 4 are initialized, and
    /// 7 are shrunk to nothing. Clubs past the eleventh get no button.
    /// </summary>
    private int maxNumberOfClubs = 11;

    private bool initialized;

    private const string PutterClubName = "Putter";

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (initialized) { return; }
        // This EventRaiser is read in OnClubBagChanged, so Initialize must run before that call.
        clubBagEventRaiser = GetComponent<EventRaiser>();
        clubLibrary.Initialize();
        GenerateClubButtons();
        initialized = true;
    }

    private void GenerateClubButtons()
    {
        ClubComponents = new List<ClubComponent>();
        togglesToSync = new List<Toggle>();
        var clubGroups = clubLibrary.GetClubGroups;
        for (int i = 0; i < clubGroups.Count; i++)
        {
            var clubsCount = clubGroups[i].Clubs.Count;
            for (int z = 0; z < maxNumberOfClubs; z++)
            {
                // Without a parent transform no buttons are made, and both lists stay empty.
                if (clubParentTransform)
                {
                    var clubComponent = Instantiate(clubButtonPrefab, clubParentTransform).GetComponent<ClubComponent>();
                    var toggle = clubComponent.GetComponent<Toggle>();
                    if (z < clubsCount)
                    {
                        var club = clubGroups[i].Clubs[z];
                        clubComponent.Initialize(club);
                        ClubComponents.Add(clubComponent);
                        togglesToSync.Add(toggle);

                        // Buttons in the putter group are made non-interactable, so the user
                        // cannot change them.
                        if (clubGroups[i].GetClubTypeName == PutterClubName)
                        {
                            toggle.interactable = false;
                        }
                    }
                    else
                    {
                        // Placeholders are never initialized or added to the lists, so they can
                        // never enter the bag.
                        clubComponent.transform.localScale = Vector3.zero;

                    }
                }
            }
        }
    }

    public void OnClubBagChanged()
    {
        List<Club> enabledClubs = new List<Club>();
        for (int i = 0; i < ClubComponents.Count; i++)
        {
            if (ClubComponents[i].GetComponent<Toggle>().isOn)
            {
                enabledClubs.Add(ClubComponents[i].Club);
            }
        }

        // The same ClubBag instance is reused, and only its Clubs list is replaced on each call.
        clubBag.Clubs = enabledClubs;
        clubBagEventRaiser.eventToRaise.sentObject = clubBag;
        clubBagEventRaiser.RaiseEvent();
    }
}

/*
 * Runs one club-type header whose own toggle governs the club buttons under clubButtonParent.
 * ClubTypeGroup must be set before Initialize, which shows the group's name and optional sprite,
 * joins the parent's ToggleGroup and reacts to its own toggle changes. ToggleAll copies the
 * header's state to every child toggle and, when an EventRaiser sits on this object, raises the
 * sync and club-selection events on successive frame ends.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Events;
using Zenlanix.Extensions;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ClubTypeComponent : MonoBehaviour
{
    public ClubTypeGroup ClubTypeGroup { get; set; }

    [SerializeField] private TMP_Text clubTypeName;
    [SerializeField] private Transform clubButtonParent;
    [SerializeField] private Image clubImage;
    [SerializeField] private EventRaiser onClubsSelected;
    public Transform GetClubButtonParent => clubButtonParent;

    private Toggle toggle;
    private EventRaiser onSync;
    private CanvasGroup canvasGroup;

    public void Initialize()
    {
        onSync = GetComponent<EventRaiser>();
        // The CanvasGroup may be missing, in which case visibility is never changed.
        canvasGroup = clubButtonParent.GetComponent<CanvasGroup>();
        clubTypeName.text = ClubTypeGroup.GetClubTypeName;

        if (clubImage)
        {
            clubImage.sprite = ClubTypeGroup.GetClubSprite;
        }


        toggle = GetComponent<Toggle>();
        toggle.group = transform.parent.GetComponent<ToggleGroup>();
        toggle.onValueChanged.AddListener((_) =>
        {
            HandleOnValueChanged(toggle);
        } );
    }

    public void ToggleAll()
    {
        var val = toggle.isOn;
        var toggles = clubButtonParent.GetComponentsInChildren<Toggle>();
        // The loop variable shadows the field, so each child toggle gets the header's saved value.
        foreach (var toggle in toggles)
        {
            toggle.isOn = val;
        }
        if(onSync)
        {
            StartCoroutine(RaiseEvents());
        }
    }

    public void Toggle()
    {
        HandleOnValueChanged(toggle);
    }

    private void HandleOnValueChanged(Toggle toggle)
    {
        var toggles = clubButtonParent.GetComponentsInChildren<Toggle>();
        var atLeastOneToggleIsOn = false;
        // At least one child club must stay selected. If, say, all three children are off, the
        // first is switched back on.
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].isOn)
            {
                atLeastOneToggleIsOn = true;
            }
        }

        if (!atLeastOneToggleIsOn)
        {
            toggles[0].isOn = true;
        }
        if(canvasGroup == null)
        {
            return;
        }
        canvasGroup.SetVisibility(toggle.isOn);
        // With fewer than two children, the panel stays hidden whatever the header's state.
        if (clubButtonParent.childCount < 2)
        {
            canvasGroup.SetVisibility(false);
        }
    }

    /// <summary>
    /// The two events fire at separate frame ends, so the sync event follows this frame's toggle
    /// changes and club selection follows the sync.
    /// </summary>
    private IEnumerator RaiseEvents()
    {
         yield return new WaitForEndOfFrame();
         onSync.RaiseEvent();
         yield return new WaitForEndOfFrame();
         onClubsSelected.RaiseEvent();
    }
}

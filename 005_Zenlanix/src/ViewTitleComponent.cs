/*
 * Shows or hides a title text depending on saved view settings. In Start it loads a
 * ViewSettingsDataModel from the save library by a fixed key. It then picks the flight, club or
 * table flag that matches the serialized view name. ToggleTitle applies the flag to the text
 * component and can also be called later.
 */
using Zenlanix.Saving;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ViewTitleComponent : MonoBehaviour
{
    [SerializeField] private string view;

    private TMP_Text title;
    public bool ShowTitle = false;
    private string dataModelGuid = "cb11ccb9-ed8e-4bf9-aeeb-36488675a889";

    // Start is called before the first frame update
    void Start()
    {
        title = GetComponent<TMP_Text>();
        
        // If the saved model is not a ViewSettingsDataModel, the cast yields null.
        var dataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(dataModelGuid) as ViewSettingsDataModel;

        var flightsetting = dataModel.flightTitle;
        var clubsetting = dataModel.clubTitle;
        var tablesetting = dataModel.tableTitle;

        // The match is exact and case-sensitive. A null view or any other name leaves the title in
        // its current state.
        switch (view) {
            case {} s when s.Equals("flight"):
                ToggleTitle(flightsetting);
                break;
            case {} s when s.Equals("club"):
                ToggleTitle(clubsetting);
                break;
            case {} s when s.Equals("table"):
                ToggleTitle(tablesetting);
                break;
        }
    }

    /// <summary>
    /// Relies on title having been set in Start, so calling this earlier finds no text component.
    /// </summary>
    public void ToggleTitle(bool show) {
        ShowTitle = show;
        title.enabled = ShowTitle;
    }
}

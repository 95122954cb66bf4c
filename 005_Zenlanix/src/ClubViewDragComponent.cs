/*
 * Drag handle for a club screen sub-view that saves the new view order each time a drag ends.
 * Start loads the club config save model through the service locator. OnEndDrag lets the base
 * class finish the move, then collects every ClubViewDragComponent under the container in
 * hierarchy order and writes that order back as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine.EventSystems;
using Zenlanix.Saving;

public class ClubViewDragComponent : DragComponent {

    [SerializeField] private ClubSubView clubView;

    private ClubConfigDataModel clubConfigDataModel;
    private ClubConfig clubConfig;

    protected override void Start() {
        base.Start();

        clubConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.ClubConfig) as ClubConfigDataModel;

        if (clubConfigDataModel == null) {
            // The model is required here because SaveOrder uses it on every drag.
            throw new Exception("ClubConfigDataModel is null!");
        }

        clubConfig = clubConfigDataModel.GetClubConfig(string.Empty);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        SaveOrder();
    }

    private void SaveOrder()
    {
        // Hierarchy order reflects the positions left by the base drag, and inactive children are
        // included.
        var all = container.GetComponentsInChildren<ClubViewDragComponent>(true).ToList();
        var clubSubViews = new List<ClubSubView>();

        foreach (var clubViewDrag in all)
        {
            clubSubViews.Add(clubViewDrag.clubView);
        }

        clubConfig.OrderedViews = clubSubViews;
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }
}

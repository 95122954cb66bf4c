/*
 * Builds club toggles from the items found under each group container, labels each group, and
 * turns toggle changes into club selections published on a shared subject. BuildClubToggles has to
 * run before Setup, because Setup passes color data only to the toggles already collected in
 * _toggles. When the clubs-and-tags panel opens, the controller switches on a toggle and publishes
 * its club. With panel data, that is the toggle whose club name matches the session's active shot
 * group. With null data, it is the first toggle. Switching a toggle on clears tags and marks
 * shot-group data dirty, except when the active shot group has no shots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.DataStructures.Club;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using JetBrains.Annotations;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public class ClubsPanelController : MonoBehaviour, IClubsSelectionActionHandler
{
    [SerializeField] private TMP_Text[] _typeNames;
    [SerializeField] private Transform[] _containers;

    private IOpenClubsAndTagsPanelActionHandler _openClubsAndTagsPanel;
    private BehaviorSubject<Club> _onClubSelectedSubject;
    [Inject] private ClubLibrary _clubLibrary;
    private ClubsAndTagsSelectionMenuDataAggregator _dataAggregator;
    private IGenericSessionDataSource _sessionDataSource;

    private List<ClubItemComponent> _toggles = new List<ClubItemComponent>();

    [Inject]
    private void Constructor(IGenericSessionDataSource sessionDataSource)
    {
        _sessionDataSource = sessionDataSource;
    }

    public void BuildClubToggles()
    {
        // Every group is initialized before any label or toggle reads GetClubTypeName or Clubs.
        var typeGroup = _clubLibrary.GetClubGroups;

        for (var i = 0; i < typeGroup.Count; i++)
        {
            typeGroup[i].Initialize();
        }

        for (var groupIndex = 0; groupIndex < typeGroup.Count; groupIndex++)
        {
            // Groups match containers and labels by index, so _containers and _typeNames need an
            // entry for every group.
            var container = _containers[groupIndex];

            _typeNames[groupIndex].text = typeGroup[groupIndex].GetClubTypeName;

            for (var clubIndex = 0; clubIndex < container.childCount; clubIndex++)
            {
                // A child without a ClubItemComponent is skipped, but clubIndex still advances, so
                // the Nth child stays tied to the Nth club of its group.
                if (!container.GetChild(clubIndex).TryGetComponent(out ClubItemComponent itemComponent))
                {
                    continue;
                }

                // Every change of the toggle, on or off, reaches ToggleHandler for as long as this
                // component lives.
                itemComponent.Initialize( typeGroup[groupIndex].Clubs[clubIndex])
                  .OnValueChangedAsObservable() .Subscribe(ToggleHandler).AddTo(this);
                _toggles.Add(itemComponent);
            }
        }
    }

    public void Setup(BehaviorSubject<Club> onClubSelectedSubject, IOpenClubsAndTagsPanelActionHandler openClubsAndTagsPanel, IClubsAndTagsSelectionMenuColorsDataSource colorDataSource, ClubsAndTagsSelectionMenuDataAggregator dataAggregator)
    {
        _openClubsAndTagsPanel = openClubsAndTagsPanel;
        _onClubSelectedSubject = onClubSelectedSubject;
        _dataAggregator = dataAggregator;

        foreach (var clubItem in _toggles)
        {
            clubItem.Setup(colorDataSource);
        }

        _openClubsAndTagsPanel.OnOpenPanelObservable.Subscribe(SetSelectedClub).AddTo(this);
    }

    public void SetSelected()
    {
        // Publishes the club of the first switched-on toggle, in build order.
        var toggle = _toggles.FirstOrDefault(x => x.GetToggle.isOn);

        _onClubSelectedSubject?.OnNext(toggle.Club);
    }

    public void SetSelectedClub(ClubsAndTagsPanelData clubsAndTagsPanelData)
    {
        ClubItemComponent toggle = null;
        var shotGroup = _sessionDataSource.GetActiveShotGroup();

        // If there is no active shot group, nothing matches, and the method returns without
        // selecting anything.
        if (clubsAndTagsPanelData != null)
        {
            toggle = _toggles
              .FirstOrDefault(x =>
                    shotGroup != null && x.Club.ClubName == shotGroup.ClubName);
        }
        else
        {
            toggle = _toggles.FirstOrDefault();
        }

        if (toggle == null) { return; }

        // If the toggle was off, this raises ToggleHandler before the club is published below.
        toggle.GetToggle.isOn = true;
        _onClubSelectedSubject.OnNext(toggle.Club);
    }

    public void OnSelectClub(bool isSelected)
    {
        SetSelected();
    }

    private void ToggleHandler(bool isOn)
    {
        OnSelectClub(isOn);

        var shotGroup = _sessionDataSource.GetActiveShotGroup();

        // An existing shot group with zero shots leaves the tags untouched, while a missing shot
        // group does not stop the clearing.
        if (shotGroup is not null && shotGroup.Shots.Count == 0)
        {
            return;
        }

        // Off events stop here, so only the toggle being switched on clears the tags.
        if (!isOn || _dataAggregator == null) { return; }

        _dataAggregator.ClearTags();
        _dataAggregator.MarkShotGroupDataAsDirty(true);
    }
}

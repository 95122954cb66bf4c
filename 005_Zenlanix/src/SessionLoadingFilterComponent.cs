/*
 * Keeps the club, tag and starred filters for the session-loading list and applies them in
 * FilterList. Club and tag choices arrive as objects through OnFilterSessionsByItemEvent, and the
 * starred state arrives through a toggle. Each change updates the matching flag and the reset
 * buttons, then calls FilterCurrentList on the scroll rect controller. In FilterList, a session
 * passes the club filter when it shares any selected club, passes the tag filter when it carries
 * every selected tag name, and passes the star filter when it is starred. The active session is
 * then taken out.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Toggle = UnityEngine.UI.Toggle;
using DataSystem;
using Zenject;

public class SessionLoadingFilterComponent : MonoBehaviour
{
    [SerializeField] private Button _resetClubsButton;
    [SerializeField] private Button _resetClubsPlaceholderButton;
    [SerializeField] private Button _resetTagsButton;
    [SerializeField] private Button _resetTagsPlaceholderButton;

    private DataSystemFacade _dataSystemFacade;
    
    [SerializeField] private SessionLoadingScrollRectController _sessionLoadingScrollRectController;

    private bool _filterByClubs;
    private bool _filterByTags;
    private bool _filterByStar;
    /// <summary>
    /// A club name can appear more than once if the same club is switched on twice; Remove takes
    /// out one entry for each switch-off.
    /// </summary>
    private readonly List<string> _clubsForFiltering = new List<string>();
    private readonly List<string> _tagsforFiltering = new List<string>();


    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }
    
    [SerializeField] private Toggle _starredToggle;

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls(true);
    }

    private void Awake()
    {
        EventManager.Instance.GetEvent < OnFilterSessionsByItemEvent>().filteringEvent += FilterByItem;

        // The listener ignores its argument and reads isOn from the toggle.
        _starredToggle.onValueChanged.AddListener(_ => FilterByStar(_starredToggle.isOn));

        // Both flags start false, so the placeholders show until a filter is chosen.
        _resetClubsPlaceholderButton.gameObject.SetActive(!_filterByClubs);
        _resetTagsPlaceholderButton.gameObject.SetActive(!_filterByTags);
    }

    private void OnEnable()
    {
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent < OnFilterSessionsByItemEvent>().filteringEvent -= FilterByItem;
        _starredToggle.onValueChanged.RemoveAllListeners();
    }

    public void FilterList(List<SessionLoadingScrollRectController.Session> unfilteredSessionsList,
        ref List<SessionLoadingScrollRectController.Session> filteredSessionsList)
    {
        // Clear empties the list the caller passed in; the parameter is then rebound to a fresh
        // copy, which the ref hands back to the caller.
        filteredSessionsList.Clear();
        filteredSessionsList = new List<SessionLoadingScrollRectController.Session>(unfilteredSessionsList);

        if (_filterByClubs)
        {
            // Intersect keeps the order of filteredSessionsList and drops repeats, leaving only
            // sessions whose clubs share at least one name with the chosen clubs.
            filteredSessionsList = filteredSessionsList.Intersect(unfilteredSessionsList.FindAll(session => session.PerformanceSession.Clubs.Intersect(_clubsForFiltering).ToList().Count > 0)).Distinct().ToList();
        }

        if (_filterByTags)
        {
            var filteredSessions = new List<SessionLoadingScrollRectController.Session>();
            for (int i = 0; i < filteredSessionsList.Count; i++)
            {
                var session = filteredSessionsList[i];
                int countFound = 0;

                // Each chosen tag counts once if any session tag has that name. For example,
                // chosen ["a", "b"] against session tags ["a", "c"] gives 1 of 2, so the session
                // is dropped.
                for (int j = 0; j < _tagsforFiltering.Count; j++)
                {
                    for (int k = 0; k < session.PerformanceSession.Tags.Count; k++)
                    {
                        if (_tagsforFiltering[j] == session.PerformanceSession.Tags[k].name)
                        {
                            countFound++;
                            break;
                        }
                    }
                }

                if (countFound == _tagsforFiltering.Count)
                {
                    filteredSessions.Add(session);
                }
            }

            filteredSessionsList = filteredSessions;
        }

        if (_filterByStar)
        {
            filteredSessionsList = filteredSessionsList.Intersect(unfilteredSessionsList
                    .FindAll(session => session.PerformanceSession.Starred))
                .Distinct().ToList();
        }

        // Only the first entry that matches the active session's Id is removed.
        if (_dataSystemFacade.GetActiveSession() != null)
        {
            var index = FindIndexOfActiveSession(filteredSessionsList);
            if (index != -1)
            {
                filteredSessionsList.RemoveAt(index);
            }
        }
    }

    private void FilterByItem(object item, bool on)
    {
        // An item that is neither a Club nor a Tag changes no filter but still refreshes the list.
        var club = item as Club;
        
        if(club != null)
        {
            if (on) _clubsForFiltering.Add(club.ClubName);
            else _clubsForFiltering.Remove(club.ClubName);

            // The flag stays true while any club name remains, and the reset button and its
            // placeholder are always shown opposite to each other.
            _filterByClubs = _clubsForFiltering.Count > 0;

            _resetClubsButton.gameObject.SetActive(_filterByClubs);
            _resetClubsPlaceholderButton.gameObject.SetActive(!_filterByClubs);
        }

        var tag = item as Tag;

        if(tag != null)
        {
            var tagName = tag.name;

            if (on) _tagsforFiltering.Add(tagName);
            else _tagsforFiltering.Remove(tagName);

            _filterByTags = _tagsforFiltering.Count > 0;

            _resetTagsButton.gameObject.SetActive(_filterByTags);
            _resetTagsPlaceholderButton.gameObject.SetActive(!_filterByTags);
        }

        _sessionLoadingScrollRectController.FilterCurrentList();
    }

    private void FilterByStar(bool on)
    {
        _filterByStar = on;
        _sessionLoadingScrollRectController.FilterCurrentList();
    }

    /// <summary>
    /// Returns -1 when the active session is not in the list. The active session's Id is read
    /// directly, so callers must first check that GetActiveSession is not null.
    /// </summary>
    private int FindIndexOfActiveSession(List<SessionLoadingScrollRectController.Session> sessionList)
    {
        var activeSession = _dataSystemFacade.GetActiveSession();
        for (int i = 0; i < sessionList.Count; i++)
        {
            if (sessionList[i].PerformanceSession.Id == activeSession.Id)
            {
                return i;
            }
        }
        return -1;
    }
}

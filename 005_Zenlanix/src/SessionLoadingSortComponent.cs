/*
 * Orders the session list by date, shot count or player name, and turns the three header buttons
 * into sort toggles. Clicking the active header flips the direction. Clicking another header
 * switches to it in descending order and straightens every arrow. Each click sets the clicked
 * header's arrow, turned half a turn when ascending, and asks the controller to re-sort, which
 * calls SortList on the list the rows read.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Extensions;
using UnityEngine;

public class SessionLoadingSortComponent : MonoBehaviour
{
    private enum SortType
    {
        Date,
        ShotCount,
        Name
    }

    [SerializeField] private SessionLibraryButton _sortByDateButton = null;
    [SerializeField] private SessionLibraryButton _sortByShotCountButton = null;
    [SerializeField] private SessionLibraryButton _sortByNameButton = null;
    [SerializeField] private SessionLoadingScrollRectController _sessionLoadingScrollRectController = null;
    /// <summary>
    /// Serialized, so the first sort key can be chosen in the inspector; it starts descending
    /// because _isAscending starts false.
    /// </summary>
    [SerializeField] private SortType _currentSortType = SortType.Date;

    private bool _isAscending = false;

    private void OnValidate()
    {
        ExtensionMethods.HandleNullChecks(_sortByDateButton, _sortByShotCountButton, _sortByNameButton, _sessionLoadingScrollRectController);
    }

    private void Awake()
    {
        _sortByDateButton.onClick.AddListener(OnSortByDateButtonClick);
        _sortByShotCountButton.onClick.AddListener(OnSortByShotCountButtonClick);
        _sortByNameButton.onClick.AddListener(OnSortByNameButtonClick);
    }

    private void OnDestroy()
    {
        _sortByDateButton.onClick.RemoveAllListeners();
        _sortByShotCountButton.onClick.RemoveAllListeners();
        _sortByNameButton.onClick.RemoveAllListeners();
    }

    public void SortList(ref List<SessionLoadingScrollRectController.Session> unsortedList)
    {
        // List.Sort is not stable, so sessions with equal keys may change places between sorts.
        switch (_currentSortType)
        {
            case SortType.Date:
                unsortedList.Sort(SortByDate);
                break;
            case SortType.ShotCount:
                unsortedList.Sort(SortByShotCount);
                break;
            case SortType.Name:
                unsortedList.Sort(SortByName);
                break;
            default:
                // Any other value falls back to date order.
                unsortedList.Sort(SortByDate);
                break;
        }
    }

    private int SortByDate(SessionLoadingScrollRectController.Session session1, SessionLoadingScrollRectController.Session session2)
    {
        // Created is read as a tick count; descending, the default, puts the newest session first.
        DateTime session1Date = new DateTime(session1.PerformanceSession.Created);
        DateTime session2Date = new DateTime(session2.PerformanceSession.Created);
        if (_isAscending)
        {
            return session1Date.CompareTo(session2Date);
        }
        return session2Date.CompareTo(session1Date);
    }

    private int SortByShotCount(SessionLoadingScrollRectController.Session session1, SessionLoadingScrollRectController.Session session2)
    {
        int session1Count = session1.PerformanceSession.ShotCount;
        int session2Count = session2.PerformanceSession.ShotCount;
        if (_isAscending)
        {
            return session1Count.CompareTo(session2Count);
        }
        // Counts 12 and 30 descending: 30.CompareTo(12) is positive, so the session with 30 shots
        // comes first.
        return session2Count.CompareTo(session1Count);
    }

    private int SortByName(SessionLoadingScrollRectController.Session session1, SessionLoadingScrollRectController.Session session2)
    {
        string player1 = session1.PerformanceSession.PlayerName;
        string player2 = session2.PerformanceSession.PlayerName;
        if (_isAscending)
        {
            // string.CompareTo compares with the current culture, so name order can differ between
            // locales.
            return player1.CompareTo(player2);
        }
        return player2.CompareTo(player1);
    }

    private DateTime ConvertStringToDateTime(string dateInTicks)
    {
        // Parses a tick count into a DateTime; text that is not a whole number, such as "abc",
        // yields DateTime.MinValue.
        if (long.TryParse(dateInTicks, out long ticks))
        {
            return new DateTime(ticks);
        }
        return DateTime.MinValue;
    }

    private void OnSortByDateButtonClick()
    {
        // Same header again: only the direction flips, for example from descending to ascending on
        // the second click.
        if (_currentSortType == SortType.Date)
        {
            _isAscending = !_isAscending;
        }
        else
        {
            // New header: start descending and straighten every arrow before the clicked one is
            // set below.
            _isAscending = false;
            _currentSortType = SortType.Date;
            ResetArrows();
        }
        SetArrow(_sortByDateButton, _isAscending);
        _sessionLoadingScrollRectController.SortCurrentList();
    }

    private void OnSortByShotCountButtonClick()
    {
        if (_currentSortType == SortType.ShotCount)
        {
            _isAscending = !_isAscending;
        }
        else
        {
            _isAscending = false;
            _currentSortType = SortType.ShotCount;
            ResetArrows();
        }
        SetArrow(_sortByShotCountButton, _isAscending);
        _sessionLoadingScrollRectController.SortCurrentList();
    }

    private void OnSortByNameButtonClick()
    {
        if (_currentSortType == SortType.Name)
        {
            _isAscending = !_isAscending;
        }
        else
        {
            _isAscending = false;
            _currentSortType = SortType.Name;
            ResetArrows();
        }
        SetArrow(_sortByNameButton, _isAscending);
        _sessionLoadingScrollRectController.SortCurrentList();
    }

    private void SetArrow(SessionLibraryButton button, bool shouldFlip)
    {
        // Ascending turns the arrow half a turn around the z-axis; descending leaves it at rest.
        if (shouldFlip)
        {
            button.ArrowImage.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else
        {
            button.ArrowImage.transform.localRotation = Quaternion.identity;
        }
    }

    private void ResetArrows()
    {
        //Reset all arrows rotation
        _sortByDateButton.ArrowImage.transform.localRotation = Quaternion.identity;
        _sortByShotCountButton.ArrowImage.transform.localRotation = Quaternion.identity;
        _sortByNameButton.ArrowImage.transform.localRotation = Quaternion.identity;
    }
}

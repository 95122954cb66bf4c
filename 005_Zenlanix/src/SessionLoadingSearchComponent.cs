/*
 * Narrows the filtered session list by the text in the search field. Each edit stores the keyword
 * and makes the controller rerun the search and then its sort. FilterList keeps a session when the
 * keyword occurs, ignoring case, in its player name, in its comma-joined club names or in its tag
 * string, the last two built by the controller's helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;

public class SessionLoadingSearchComponent : MonoBehaviour
{
    [SerializeField] private SessionLoadingScrollRectController _sessionLoadingScrollRectController = null;
    [SerializeField] private TMP_InputField _inputField = null;
    private string _keyword;

    private void OnValidate()
    {
        ExtensionMethods.HandleNullChecks(_sessionLoadingScrollRectController, _inputField);
    }

    private void Awake()
    {
        _inputField.onValueChanged.AddListener((string text) => KeywordFilter(_inputField.text));
    }

    private void OnDestroy()
    {
        _inputField.onValueChanged.RemoveAllListeners();
    }

    public void FilterList(List<SessionLoadingScrollRectController.Session> unfilteredSessionsList, ref List<SessionLoadingScrollRectController.Session> filteredSessionsList)
    {
        // With no keyword yet (null), an empty one or only whitespace, the result is a copy of the
        // input with nothing removed.
        filteredSessionsList = new(unfilteredSessionsList);

        if (_keyword == string.Empty || string.IsNullOrWhiteSpace(_keyword))
        {
            return;
        }

        //By player name
        filteredSessionsList = unfilteredSessionsList.FindAll(
            (SessionLoadingScrollRectController.Session session) =>
            {
                return session.PerformanceSession.PlayerName.Contains(_keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture);
            });

        //By club name
        filteredSessionsList = filteredSessionsList.Union(
            unfilteredSessionsList.FindAll(
            (SessionLoadingScrollRectController.Session session) =>
            {
                return _sessionLoadingScrollRectController.GetClubsStringFromShotGroups(session.PerformanceSession.Clubs).Contains(_keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture);
            })).Distinct().ToList();

        //By tag name
        filteredSessionsList = filteredSessionsList.Union(
            unfilteredSessionsList.FindAll(
            (SessionLoadingScrollRectController.Session session) =>
            {
                return _sessionLoadingScrollRectController.GetTagsStringFromShotGroups(session.PerformanceSession.Tags).Contains(_keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture);
            })).Distinct().ToList();
    }

    private void KeywordFilter(string keyword)
    {
        _keyword = keyword;
        _sessionLoadingScrollRectController.KeywordFilterCurrentList();
    }
}

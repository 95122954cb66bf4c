/*
 * Narrows a player list by the text in the input field. Each edit stores the keyword and asks the
 * controller to rerun search and sort, and the controller then calls FilterList. A player stays if
 * its name, its session count or its last-active text contains the keyword, ignoring case.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;

namespace Zenlanix.Workflows
{
    public class PlayerSelectionSearchComponent : MonoBehaviour
    {
        [SerializeField]
        private PlayerSelectionScrollRectController _playerSelectionScrollRectController;

        [SerializeField]
        private TMP_InputField _inputField;

        private string _keyword;

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }

        private void Awake()
        {
            _inputField.onValueChanged.AddListener(a => KeywordFilter(_inputField.text));
        }

        private void OnDestroy()
        {
            _inputField.onValueChanged.RemoveAllListeners();
        }

        public void FilterList(List<PlayerSelectionScrollRectController.Player> unfilteredPlayersList, ref List<PlayerSelectionScrollRectController.Player> filteredPlayersList)
        {
            // For an empty or whitespace keyword this returns a plain copy of the input. _keyword
            // is null before the first edit, and IsNullOrWhiteSpace covers that case.
            filteredPlayersList = new List<PlayerSelectionScrollRectController.Player>(unfilteredPlayersList);

            if (_keyword == string.Empty || string.IsNullOrWhiteSpace(_keyword))
            {
                return;
            }

            // The three passes are merged with Union, which drops duplicates. A player matching in
            // several ways appears once, at its first match. For example, "12" matches the name
            // "Team12" and also a player with 12 sessions.
            filteredPlayersList = unfilteredPlayersList.FindAll(player => player.PlayerInfo.playerName.Contains(_keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture));

            filteredPlayersList = filteredPlayersList.Union(unfilteredPlayersList.FindAll(player =>
                player.PlayerInfo.sessions.Count.ToString().Contains(_keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture))).Distinct().ToList();

            filteredPlayersList = filteredPlayersList.Union(unfilteredPlayersList.FindAll(player =>
                _playerSelectionScrollRectController.GetLastActiveStringFromPlayer(player.PlayerInfo).Contains(_keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture))).Distinct().ToList();
        }

        private void KeywordFilter(string keyword)
        {
            _keyword = keyword;

            _playerSelectionScrollRectController.KeywordFilterCurrentList();
        }
    }
}

/*
 * Sorts the displayed player list by name, session count or last activity, chosen through three
 * header buttons. Clicking the active key's button flips the direction. Clicking another key
 * switches to it in descending order and resets all arrows. After each click the arrow shows the
 * direction, and the controller re-sorts and refreshes the list. The controller also calls
 * SortList after every filter or search.
 */
using System.Collections.Generic;
using Zenlanix.Extensions;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Zenlanix.Workflows
{
    public class PlayerSelectionSortComponent : MonoBehaviour
    {
        [SerializeField]
        private SessionLibraryButton _sortByNameButton;

        [SerializeField]
        private SessionLibraryButton _sortBySessionCountButton;

        [SerializeField]
        private SessionLibraryButton _sortByLastActiveButton;

        [SerializeField]
        private PlayerSelectionScrollRectController _playerSelectionScrollRectController;

        /// <summary>
        /// Starts false with last active as the key, so the first order is newest activity first.
        /// </summary>
        private bool _isAscending;
        private SortType _currentSortType = SortType.LastActive;

        private enum SortType
        {
            Name,
            SessionCount,
            LastActive
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }

        private void Awake()
        {
            _sortByNameButton.OnClickAsObservable().Subscribe(_ => OnSortByNameButtonClick()).AddTo(this);
            _sortBySessionCountButton.OnClickAsObservable().Subscribe(_ => OnSortBySessionCountButtonClick()).AddTo(this);
            _sortByLastActiveButton.OnClickAsObservable().Subscribe(_ => OnSortByLastActiveButtonClick()).AddTo(this);
        }

        /// <summary>
        /// Sorts the caller's list in place and never reassigns the ref. List.Sort is not stable,
        /// so players with equal keys can change relative order between sorts.
        /// </summary>
        public void SortList(ref List<PlayerSelectionScrollRectController.Player> unsortedList)
        {
            switch (_currentSortType)
            {
                case SortType.Name:
                    unsortedList.Sort(SortByName);
                    break;
                case SortType.SessionCount:
                    unsortedList.Sort(SortBySessionCount);
                    break;
                case SortType.LastActive:
                    unsortedList.Sort(SortByLastActive);
                    break;
                // The three enum values are all handled above; any other value falls back to last
                // active.
                default:
                    unsortedList.Sort(SortByLastActive);
                    break;
            }
        }

        /// <summary>
        /// Descending swaps the operands instead of negating the result. string.CompareTo uses the
        /// current culture.
        /// </summary>
        private int SortByName(PlayerSelectionScrollRectController.Player player1, PlayerSelectionScrollRectController.Player player2)
        {
            string nameString1 = player1.PlayerInfo.playerName;
            string nameString2 = player2.PlayerInfo.playerName;

            if (_isAscending)
            {
                return nameString1.CompareTo(nameString2);
            }

            return nameString2.CompareTo(nameString1);
        }

        /// <summary>
        /// Compares the count of the loaded sessions list. For example, counts 3 and 5 in
        /// descending order put 5 first.
        /// </summary>
        private int SortBySessionCount(PlayerSelectionScrollRectController.Player player1, PlayerSelectionScrollRectController.Player player2)
        {
            int sessionCount1 = player1.PlayerInfo.sessions.Count;
            int sessionCount2 = player2.PlayerInfo.sessions.Count;

            if (_isAscending)
            {
                return sessionCount1.CompareTo(sessionCount2);
            }

            return sessionCount2.CompareTo(sessionCount1);
        }

        /// <summary>
        /// DateTime.MinValue marks no activity, so those players come last in descending order and
        /// first in ascending order.
        /// </summary>
        private int SortByLastActive(PlayerSelectionScrollRectController.Player player1, PlayerSelectionScrollRectController.Player player2)
        {
            System.DateTime dateTime1 = player1.PlayerInfo.Info.LastActiveOn;
            System.DateTime dateTime2 = player2.PlayerInfo.Info.LastActiveOn;

            if (_isAscending)
            {
                return dateTime1.CompareTo(dateTime2);
            }

            return dateTime2.CompareTo(dateTime1);
        }

        /// <summary>
        /// All three handlers work the same way. For example, the first click on Name sorts
        /// descending with an unrotated arrow, and a second click sorts ascending with the arrow
        /// rotated.
        /// </summary>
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
            _playerSelectionScrollRectController.SortCurrentList();
        }

        private void OnSortBySessionCountButtonClick()
        {
            if (_currentSortType == SortType.SessionCount)
            {
                _isAscending = !_isAscending;
            }
            else
            {
                _isAscending = false;
                _currentSortType = SortType.SessionCount;
                ResetArrows();
            }

            SetArrow(_sortBySessionCountButton, _isAscending);
            _playerSelectionScrollRectController.SortCurrentList();
        }

        private void OnSortByLastActiveButtonClick()
        {
            if (_currentSortType == SortType.LastActive)
            {
                _isAscending = !_isAscending;
            }
            else
            {
                _isAscending = false;
                _currentSortType = SortType.LastActive;
                ResetArrows();
            }

            SetArrow(_sortByLastActiveButton, _isAscending);
            _playerSelectionScrollRectController.SortCurrentList();
        }

        /// <summary>
        /// Ascending rotates the arrow 180 degrees about Z. Descending restores the unrotated
        /// arrow.
        /// </summary>
        private void SetArrow(SessionLibraryButton button, bool shouldFlip)
        {
            if (!shouldFlip)
            {
                button.ArrowImage.transform.localRotation = Quaternion.identity;
                return;
            }

            button.ArrowImage.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }

        /// <summary>
        /// Afterwards only the chosen button's arrow is set again, so the other two stay unrotated.
        /// </summary>
        private void ResetArrows()
        {
            _sortByNameButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _sortBySessionCountButton.ArrowImage.transform.localRotation = Quaternion.identity;
            _sortByLastActiveButton.ArrowImage.transform.localRotation = Quaternion.identity;
        }
    }
}

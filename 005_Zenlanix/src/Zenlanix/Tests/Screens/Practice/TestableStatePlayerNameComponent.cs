/*
 * State check on a TMP_Text label that shows the active player's name, with the data facade
 * injected by Zenject. The test action takes the name from the player's Info when present, else
 * from playerName.
 */
using DataSystem;
using SelmeDex;
using TMPro;
using Zenject;
using UnityEngine;

namespace Zenlanix.Tests.Screens.Practice
{
    [RequireComponent(typeof(TMP_Text))]
    public class TestableStatePlayerNameComponent : TestableStateComponent
    {
        private DataSystemFacade _dataSystemFacade;

        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        protected override bool IsCorrectTestableComponent()
        {
            return true;
        }

        protected override void ExecuteTestableAction()
        {
            var tmpText = GetComponent<TMP_Text>();
            var rawActivePlayer = _dataSystemFacade.GetActivePlayer();

            if (rawActivePlayer.Info != null)
            {
                // First name A and last name B give fullName "A B"; the space rides on the first
                // name.
                var firstName = rawActivePlayer.Info.FirstName + " ";
                var lastName = rawActivePlayer.Info.LastName;
                var fullName = firstName + lastName;
            }
            else
            {
                var playerName = rawActivePlayer.playerName;
            }
        }
    }
}

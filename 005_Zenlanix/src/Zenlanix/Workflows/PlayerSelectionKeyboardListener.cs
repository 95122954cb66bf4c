using UnityEngine;
using UnityEngine.UI;


namespace Zenlanix.Workflows
{
    /// <summary>
    /// This script should be placed with the PlayerSelectionComponent.cs script.
    /// </summary>
    public class PlayerSelectionKeyboardListener : MonoBehaviour
    {
        /// <summary>
        /// This method defines the keyboard hotkeys for manually moving with
        /// the arrow keys. 
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                MovePlayer(1);
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                MovePlayer(-1);
            }
        }

        /// <summary>
        /// Moves selection by move positions among child player buttons, clamped to the list ends.
        /// </summary>
        private void MovePlayer(int move)
        {
            PlayerButtonComponent[] buttons = GetComponentsInChildren<PlayerButtonComponent>();

            if (buttons == null)
            {
                return;
            }

            if (buttons.Length == 0)
            {
                return;
            }

            //Find Selected player
            if (PlayerSelectionComponent.SelectedPlayer != null)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].Player.ID == PlayerSelectionComponent.SelectedPlayer.ID)
                    {
                        int index = i + move;

                        //Clamp
                        index = Mathf.Clamp(index, 0, buttons.Length - 1);

                        //Do not move if participant is not enabled
                        if(!buttons[index].GetComponent<LockableUiComponent>().IsLocked)
                        {
                            buttons[index].SetToggleSelected();
                        }

                        return;
                    }
                }

            }
            //Fallback to the first player
            if(!buttons[0].GetComponent<LockableUiComponent>().IsLocked)
            {
                buttons[0].SetToggleSelected();
            }
        }
    }
}

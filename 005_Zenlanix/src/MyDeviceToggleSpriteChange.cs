/*
 * Swaps a toggle's image between the Checked and Unchecked sprites. Start syncs the sprite once
 * with isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyDeviceToggleSpriteChange : MonoBehaviour
{
    #region Public
    public Toggle ToggleImage;
    public Sprite Checked, Unchecked;
    #endregion

    #region Unity
    private void Start()
    {
        CheckCurrentState();
    }
    #endregion

    public void SetSprite(bool value)
    {
        if (value)
        {
            ToggleImage.image.sprite = Checked;
        }
        else
        {
            ToggleImage.image.sprite = Unchecked;
        }
    }

    /// <summary>
    /// The assignment yields a Sprite, which Unity's implicit object-to-bool conversion turns into
    /// "the assigned sprite exists". Start discards this result.
    /// </summary>
    bool CheckCurrentState()
    {
        return ToggleImage.isOn ? ToggleImage.image.sprite = Checked : ToggleImage.image.sprite = Unchecked;
    }
}

/*
 * Writes a shot group's name into a button label; the constructor shows the facade's current
 * active group at once, and later groups arrive through UpdateActiveShotGroup.
 */
using DataSystem;
using TMPro;
using UnityEngine;
using Zenject;

public class NextShotShotGroupButtonView
{
    public struct ConstructorArgs
    {
        public DataSystemFacade sessionsWrapper;
        public TMP_Text buttonText;
    }

    private TMP_Text buttonText;
    private DataSystemFacade sessionsWrapper;

    public NextShotShotGroupButtonView(ConstructorArgs args)
    {
        sessionsWrapper = args.sessionsWrapper;
        buttonText = args.buttonText;
        UpdateActiveShotGroup(sessionsWrapper.GetActiveShotGroup());
    }

    public void UpdateActiveShotGroup(ShotGroup shotGroup)
    {
        if (shotGroup != null)
        {
            buttonText.text = shotGroup.Name;
        }
        else
        {
            // A null group keeps the old label.
            Debug.LogError("shotGroup was null!");
        }
    }
}

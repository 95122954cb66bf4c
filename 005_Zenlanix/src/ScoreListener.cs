/*
 * Shows a projectile's score in this object's text, subscribing only while enabled.
 */
using TMPro;
using UnityEngine;

public class ScoreListener : MonoBehaviour
{
    public ProjectileTracker pt;
    TMP_Text text;

    private void Awake() {
        text = GetComponent<TMP_Text>();
    }

    /// <summary>
    /// Pairs with OnDisable so a disabled listener is not called. pt must be assigned before the
    /// object is enabled.
    /// </summary>
    private void OnEnable() {
        pt.ScoreChanged += HandleScoreUpdate;
    }

    private void OnDisable() {
        pt.ScoreChanged -= HandleScoreUpdate;
    }

    void HandleScoreUpdate(float score) {
        // F0 prints the total as a whole number with no decimals.
        text.text = score.ToString("F0");
    }
}

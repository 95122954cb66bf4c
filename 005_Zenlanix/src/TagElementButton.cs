/*
 * Chip used by TagContainerComponent. It sets its label text and exposes the transform that marks
 * its right edge for overflow checks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TagElementButton : MonoBehaviour
{
    [SerializeField]
    private TMP_Text tagText;
    [SerializeField]
    private Transform rightCornter;
    [SerializeField]
    private Button _buttonClose;
    public Transform RightSide => rightCornter;

    public void SetText(string text)
    {
        tagText.text = text;

    }
}

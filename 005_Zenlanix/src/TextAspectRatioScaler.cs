/*
 * Scales a TMP_Text font size in proportion to a canvas height, clamped between serialized bounds.
 */
using Zenlanix.Tools;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class TextAspectRatioScaler : MonoBehaviour
{
    [SerializeField]
    private float startingCanvasHeight;
    [SerializeField]
    private float maxFontSize;
    [SerializeField]
    private float minFontSize;

    private float startingTextSize;
    private TMP_Text text;

    private void Start()
    {
        text = GetComponent<TMP_Text>();
        startingTextSize = text.fontSize;
    }

    public void Resize(float height)
    {
        // Example: a 24 pt font designed for a canvas 1080 high, resized to height 540, gives 24 /
        // 1080 * 540 = 12, which is then clamped to the min and max. Before Start the text is
        // unset, so nothing is applied.
        var heightRatio = startingTextSize / startingCanvasHeight;
        var newFontSize = heightRatio * height;
        newFontSize = Mathf.Clamp(newFontSize, minFontSize, maxFontSize);
        if (text)
        {
            text.fontSize = newFontSize;
        }
    }
}

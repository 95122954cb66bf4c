/*
 * Keeps a label within maximumTextWidth. On Start, text wider than that is cut with an ellipsis
 * and its full string appears in a tooltip sized to fit; AllowOverflow undoes the truncated look.
 */
using TMPro;
using UnityEngine;

public class TextOverflowTooltipComponent : MonoBehaviour
{
    [SerializeField] private int maximumTextWidth;
    [SerializeField] private TMP_Text text;
    [SerializeField] private GameObject toolTip;
    [SerializeField] private TMP_Text toolTipFullText;
    // Start is called before the first frame update
    void Start()
    {
        CheckForOverflow();
    }

    public void AllowOverflow()
    {
        text.overflowMode = TextOverflowModes.Overflow;
        text.alignment = TextAlignmentOptions.MidlineLeft;
        toolTip.SetActive(false);
    }

    public void CheckForOverflow()
    {
        // Compares TMP's preferred width with the limit: a preferred width of 240 against a limit
        // of 200 truncates the text and shows the tooltip. In both cases the text ends centered.
        if (text.preferredWidth > maximumTextWidth) {
            SetToolTip(text.text);
            text.overflowMode = TextOverflowModes.Ellipsis;
            text.GetComponent<RectTransform>().localPosition = Vector3.zero;
        } else {
            toolTip.SetActive(false);
        }
        text.alignment = TextAlignmentOptions.Center;
    }

    private void SetToolTip(string text)
    {
        toolTip.SetActive(true);
        toolTipFullText.text = text;
        // The tooltip width is the full text's preferred width plus 30 of padding, at a fixed
        // height of 25; for example, 170 gives 200 by 25.
        float maximumRectWidth = toolTipFullText.preferredWidth +30;
        toolTip.GetComponent<RectTransform>().sizeDelta = new Vector2(maximumRectWidth, 25);
    }
}

/*
 * Keeps a TMP text localized: defaultText holds the lookup key, and the text is rewritten with its
 * translation on enable, on each language change unless swapping is manual, and when
 * SetDefaultText sets a new key.
 */
using TMPro;
using UnityEngine;

public class TextSwapComponent : MonoBehaviour
{
    [SerializeField]
    bool InitFromDefault = true;
    [SerializeField]
    private TMP_Text textToSwap;
    [SerializeField]
    private string defaultText;
    [SerializeField]
    bool _manualSwap = false;
    [SerializeField]
    bool toUpper = false;
    [SerializeField]
    bool _initInRuntime;

    private string _appliedText;


    void Awake()
    {
        if (textToSwap == null)
        {
            textToSwap = GetComponent<TMP_Text>();
        }

        // Captures the text set in the scene as the key before any translation overwrites it.
        if (InitFromDefault)
        {
            defaultText = textToSwap.text;
        }

        if (!_manualSwap)
        {
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;
        }
    }

    void OnEnable()
    {
        if (!_manualSwap)
        {
            RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
        }
    }

    private void OnDestroy()
    {
        if (!_manualSwap)
        {
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;
        }
    }

    public void RespondToLanguageChange(string language)
    {
        // If something else changed the text since the last swap, that text becomes the new key.
        if (_initInRuntime && textToSwap.text != _appliedText)
        {
            defaultText = textToSwap.text;
        }
        string inputString = defaultText;
        string startSymbol = "";
        string endSymbol = ""; ;

        // A "+ " prefix is kept outside the lookup: "+ ADD" looks up "ADD" and shows "+ " before
        // its translation.
        if (inputString.Contains("+"))
        {
            inputString = inputString.Replace("+ ", "");
            startSymbol = "+ ";
        }

        var parsedText = LanguageProcessor.GetString(inputString);
        if (toUpper)
        {
            textToSwap?.SetText(startSymbol + parsedText.ToUpper() + endSymbol);
        }
        else
        {
            textToSwap?.SetText(startSymbol + parsedText + endSymbol);
        }
        // Recorded so the next call can tell its own output from text set elsewhere.
        _appliedText = textToSwap != null ? textToSwap.text : null;
    }

    public void SetDefaultText(string str)
    {
        defaultText = str;
        RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
    }

    public string GetDefaultText()
    {
        return defaultText;
    }
}

/*
 * Updates a settings header when the selected tab changes. The tab name is given to a text swap
 * component, which is then refreshed for the current language. The same name picks the sprite
 * shown by the header image.
 */
using Unity.VectorGraphics;

public class SettingsTabListener : TabChangeListener
{
    /// <summary>
    /// Header image whose sprite is replaced for each known tab.
    /// </summary>
    public SVGImage swapImage;
    public TMPro.TMP_Text swapText;
    public TextSwapComponent swapTextComp;
    
    public UnityEngine.Sprite generalSprite;
    public UnityEngine.Sprite languageSprite;
    public UnityEngine.Sprite unitSprite;
    public UnityEngine.Sprite tagSprite;
    public UnityEngine.Sprite deviceSprite;
    public UnityEngine.Sprite roomSprite;
    public UnityEngine.Sprite monitorSprite;
    public UnityEngine.Sprite brandingSprite;
    /// <summary>
    /// Sprite for the Brand Management tab.
    /// </summary>
    public UnityEngine.Sprite brandManagementSettings;

    /// <summary>
    /// Tab names compared exactly and case-sensitively by the switch, so they must equal the names
    /// the tab group passes in.
    /// </summary>
    private const string PlayerManagement = "Player Management";
    private const string Language = "Language";
    private const string Units = "Units of Measurement";
    private const string Tags = "Tags";
    private const string Devices = "Devices";
    private const string Room = "Room";
    private const string Display = "Display controls";
    private const string Branding = "Branding";
    private const string BrandManagement = "Brand Management";

    public override void RespondToTabChange(string name)
    {
        // The new name is stored first, so the language refresh on the next line works on it.
        swapTextComp.SetDefaultText(name);
        swapTextComp.RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
        // A name with no matching case leaves the previous sprite in place, because the switch has
        // no default.
        switch (name)
        {
            // The Player Management tab uses generalSprite.
            case PlayerManagement:
                swapImage.sprite = generalSprite; 
                break;
            case Language:
                swapImage.sprite = languageSprite;
                break;
            case Units:
                swapImage.sprite = unitSprite;
                break;
            case Tags:
                swapImage.sprite = tagSprite;
                break;
            case Devices:
                swapImage.sprite = deviceSprite;
                break;
            case Room:
                swapImage.sprite = roomSprite;
                break;
            // The Display controls tab uses monitorSprite.
            case Display:
                swapImage.sprite = monitorSprite;
                break;
            case Branding:
                swapImage.sprite = brandingSprite;
                break;
            case BrandManagement:
                swapImage.sprite = brandManagementSettings;
                break;
        }
    }
}

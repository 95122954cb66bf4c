/*
 * Shows an upgrade prompt whose title, description and link target depend on the feature most
 * recently received through OnLinkSubscriptionUpgradeEvent. Initialize wires the yes and link
 * buttons to open the stored url and subscribes SetFeatureText to that event. OnEnable then runs
 * SetText, so the feature must arrive before the page is enabled for the text to match it. SetText
 * asks the subscription manager whether the device itself restricts the feature, picks the
 * localized title and description, copies them into each TextSwapComponent as default text, and
 * computes the url. OnDestroy removes the event handler.
 */
using System.Text.RegularExpressions;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using PRIBEVIO;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

public class SubscriptionOptionsPageComponent : MonoBehaviour, IPageComponent
{
    [SerializeField] private TMP_Text _title;
    [SerializeField] private TMP_Text _description;
    [SerializeField] private Button _noButton;
    [SerializeField] private Button _yesButton;
    [SerializeField] private Button _link;

    private FeatureType feature;
    /// <summary>
    /// True when the device blocks the feature; it switches the wording to the device-limited text
    /// and the url to the shop.
    /// </summary>
    private bool restrictedFeature;
    /// <summary>
    /// Target opened by both the yes button and the link button; recomputed on every OnEnable.
    /// </summary>
    private string url;

    /// <summary>
    /// Localization key GetSubLevelForFeature uses when the unlocking level is neither Gold nor
    /// Silver.
    /// </summary>
    private const string SilverOrGoldKey = "Silver or Gold";

    //if this message changes we need to change the key
    private const string NoSubscriptionMessage = "This device does not have a subscription. In order to use this application, your device must be upgraded with a subscription plan. To compare subscription plans visit <color=#CBDAE1>vendor.example/subscriptions";
    /// <summary>
    /// Lookup key for the no-subscription description; GetTextDescription returns its localized
    /// text when the feature is UsingNoneSubscription.
    /// </summary>
    private const string NoSubscriptionKey = "This device does not have a subscription. In order to use this application, your device must be upgraded with a subscription plan. To compare subscription plans visit";

    private const string RestrictedTextMessage = "Device Limited";
    private const string LockedTextMessage = "Upgrade to Unlock";
    private const string RestrictedDescriptionMessage = "In order to measure this advanced data parameter you would require a GCQuad or GCHawk. To learn more about these products please click below.";
    private const string ThisFeatureText = "This feature";
    private const string NotAvailableString = "not available in your current subscription. To compare subscription plans, visit";

    private const string SessionLoadingUrlPath = "https://www.vendor.example/fsx-subscription-packages-and-features";
    private const string ShopPath = "https://shop.vendor.example/";

    /// <summary>
    /// Rich-text link appended to every generated feature description.
    /// </summary>
    private const string FeaturePath = "<color=#0000EE><u>https://www.vendor.example/fsx-subscription-packages-and-features</u></color>";

    private void OnValidate() => this.CheckForSerializeFieldNulls();

    private void OnEnable() => SetText();

    /// <summary>
    /// Detaches the handler added in Initialize, so the event no longer reaches a destroyed
    /// component.
    /// </summary>
    private void OnDestroy() => EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().objectEvent -= SetFeatureText;

    //set subscription data
    private void UpdateSubscription( SubscriptionInfo.SubscriptionLevel sub )
    {
        Logger.LogError( $"Subscription updated to {sub} level" );
        ServiceLocator.Instance.SubscriptionManager.SetSubscriptionLevel( sub );
    }

    /// <summary>
    /// Picks the url: the shop when the feature is device-restricted, the session-loading page for
    /// SessionLoading, otherwise a registration page carrying the connected device's ID, or the
    /// site root when no ID is found. The device lookup runs before the SessionLoading check, so
    /// GetConnectedDevice is called on every path except the shop one.
    /// </summary>
    private string SetURL( bool openShoppingURL )
    {
        if( openShoppingURL )
        {
            return ShopPath;
        }

        var connectedDevice = ServiceLocator.Instance.DeviceConnectionHandler.GetConnectedDevice();
        var deviceId = string.Empty;

        if( (connectedDevice.DeviceObject as Device) != null)
        {
            // The null-conditional chain yields null when the key exchange or ID is missing;
            // IsNullOrEmpty below treats that the same as having no device.
            deviceId = (connectedDevice.DeviceObject as Device).DeviceKeyExchange?.DeviceID?.ToString();
        }

        if( feature == FeatureType.SessionLoading )
        {
            return SessionLoadingUrlPath;
        }

        // If a device is connected, load the current page with  the proper device info,
        // otherwise open the generic "choose your model page".
        return !string.IsNullOrEmpty( deviceId )
                   ? "https://live.vendor.example/device/register?deviceId=" + deviceId
                   : "https://live.vendor.example";
    }

    private void OpenURL() => Application.OpenURL( url );

    /// <summary>
    /// Receives the event payload as object; anything that is not a FeatureType is logged and
    /// leaves the previous feature in place.
    /// </summary>
    private void SetFeatureText( object featureType )
    {
        if( featureType is FeatureType type )
        {
            this.feature = type;
        }
        else
        {
            Logger.LogError( "trying to set a non-feature type object to the feature field within " + name );
        }
    }

    private void SetText()
    {
        restrictedFeature = ServiceLocator.Instance.SubscriptionManager.IsDeviceRestricted( feature );

        var title = LanguageProcessor.GetString( RestrictedTextMessage );
        var lockedText = LanguageProcessor.GetString( LockedTextMessage );
        var titleText = restrictedFeature ? title : lockedText;

        _title.text = titleText;
        // Expects a TextSwapComponent on the title object; its default text is kept in step with
        // the shown text.
        _title.gameObject.GetComponent< TextSwapComponent >().SetDefaultText( titleText );

        var restrictedText = LanguageProcessor.GetString( RestrictedDescriptionMessage );
        var defaultText = GetTextDescription();
        var descriptionText = restrictedFeature ? restrictedText : defaultText;

        _description.text = descriptionText;
        _description.gameObject.GetComponent< TextSwapComponent >().SetDefaultText( descriptionText );

        // restrictedFeature doubles as openShoppingURL, so device-restricted features send the
        // user to the shop.
        url = SetURL( restrictedFeature );
    }

    /// <summary>
    /// FeatureType.None falls back to the generic "This feature" key; other values become spaced
    /// words, e.g. SessionLoading becomes "Session Loading".
    /// </summary>
    private string GetFeatureString()
    {
        return feature == FeatureType.None
                   ? LanguageProcessor.GetString( ThisFeatureText )
                   : SplitStringByCaptial( feature.ToString() );
    }

    /// <summary>
    /// IgnorePatternWhitespace drops the layout whitespace, leaving three zero-width positions
    /// where a space is inserted: inside an uppercase run before an uppercase-lowercase pair
    /// ("HTTPServer" gives "HTTP Server"), before an uppercase letter that follows a non-uppercase
    /// character, and between a letter and a following non-letter. No space is added at the start,
    /// because each lookbehind needs a preceding character.
    /// </summary>
    private string SplitStringByCaptial( string s ) => Regex.Replace( s, @"
            (?<=[A-Z])(?=[A-Z][a-z]) |
                (?<=[^A-Z])(?=[A-Z]) |
                (?<=[A-Za-z])(?=[^A-Za-z])", " ", RegexOptions.IgnorePatternWhitespace );

    /// <summary>
    /// Maps the level that unlocks the feature to its localized name, falling back to the combined
    /// "Silver or Gold" key for any other level.
    /// </summary>
    private string GetSubLevelForFeature()
    {
        var subLevel = ServiceLocator.Instance.SubscriptionManager.FeatureLockedData( feature );

        switch( subLevel )
        {
            case SubscriptionInfo.SubscriptionLevel.Gold:
                return LanguageProcessor.GetString( SubscriptionInfo.SubscriptionLevel.Gold.ToString() );

            case SubscriptionInfo.SubscriptionLevel.Silver:
                return LanguageProcessor.GetString( SubscriptionInfo.SubscriptionLevel.Silver.ToString() );

            default:
                return LanguageProcessor.GetString( SilverOrGoldKey );
        }
    }

    //if there isn't any text to override the message, it returns the default text for the feature
    public string GetTextDescription( string text = "" )
    {
        // Any non-empty text is returned unchanged; only the empty default builds a message from
        // the current feature.
        if( text.Equals( string.Empty ) )
        {
            if( feature == FeatureType.UsingNoneSubscription)
            {
                return LanguageProcessor.GetString( NoSubscriptionKey );
            }

            var featureName = LanguageProcessor.GetString( GetFeatureString() );

            // A trailing lowercase 's' counts as plural and gets "are"; any other last character,
            // including uppercase 'S', gets "is".
            var correctFeatureGrammar = featureName[featureName.Length - 1] == 's' ? "are" : "is";

            correctFeatureGrammar = LanguageProcessor.GetString( correctFeatureGrammar );
            // For SessionLoading: "Session Loading" ends in 'g', so the result is the localized
            // "Session Loading", "is" and the not-available sentence joined by spaces, followed by
            // the colored link.
            return featureName + " " + correctFeatureGrammar + " " + LanguageProcessor.GetString( NotAvailableString ) + " " + FeaturePath;
        }

        return  text;
    }

    public GameObject GetPage() => gameObject;

    public void Initialize()
    {
        // AddTo(this) disposes both click subscriptions when this component is destroyed; calling
        // Initialize twice would add duplicate subscriptions.
        _yesButton.OnClickAsObservable().Subscribe( _ => OpenURL() ).AddTo( this );
        _link.OnClickAsObservable().Subscribe( _ => OpenURL() ).AddTo( this );

        // Must be in place before the page is enabled for a new feature, since SetText reads the
        // feature this handler stores.
        EventManager.Instance.GetEvent< OnLinkSubscriptionUpgradeEvent >().objectEvent += SetFeatureText;
    }

    /// <summary>
    /// Overrides only the description; the title and url stay as SetText left them, and the next
    /// OnEnable replaces this text again.
    /// </summary>
    public void SetDescriptionText( string descriptionText )
    {
        _description.text = descriptionText;
        _description.gameObject.GetComponent< TextSwapComponent >().SetDefaultText( descriptionText );
    }
}

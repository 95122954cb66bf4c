// The EventManager events of settings, account, licence and the app. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (value), and its own below.
    /// </summary>
    public class OnBrandImageImport : BaseEvent
    {
        /// <summary>
        /// The square and banner brand images last sent, as byte arrays (null when there is none).
        /// </summary>
        public byte[] imageBrandSquare;
        public byte[] imageBrandBanner;

        /// <summary>(square image, banner image): both current images after every change.</summary>
        public Action<object, object> doubleObjectEvent;

        /// <summary>
        /// The flags say which image slot changes; the other slot keeps its current image. Listeners
        /// receive both current images.
        /// </summary>
        public void InvokeDoubleObject(object square, object banner, bool updateSquare, bool updateBanner)
        {
            if (updateSquare)
            {
                imageBrandSquare = square as byte[];
            }

            if (updateBanner)
            {
                imageBrandBanner = banner as byte[];
            }

            doubleObjectEvent?.Invoke(imageBrandSquare, imageBrandBanner);
        }
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnDeviceSettingsOpenEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnDisplaySettingsReset : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnLicenseKeyInvalid : BaseEvent
    {
        /// <summary>(title, message)</summary>
        public Action<string, string> doubleStringsEvent;
    }

    /// <summary>
    /// Channels: simpleEvent, objectEvent (FeatureType).
    /// </summary>
    public class OnLinkSubscriptionUpgradeEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnLogoutEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenQuitGameEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnQuitGameEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (messageTypeInt).
    /// </summary>
    public class OnResetPasswordEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnRoomConfigUpdatedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSettingsCloseEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSettingsOpenEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (on), and its own below.
    /// </summary>
    public class OnShowTutorialLinkEvent : BaseEvent
    {
        /// <summary>(feature name or full text, video link, replace all text)</summary>
        public Action<string, string, bool> openTutorialWindow;

        public void OpenTutorialWindow(string nameOfFeature, string tutorialVideoLink, bool replaceAllText)
        {
            openTutorialWindow?.Invoke(nameOfFeature, tutorialVideoLink, replaceAllText);
        }
    }

    /// <summary>
    /// Channels: boolEvent (on).
    /// </summary>
    public class OnToggleHelpSystem : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OpenBrandManagementTabEvent : BaseEvent
    {
    }
}

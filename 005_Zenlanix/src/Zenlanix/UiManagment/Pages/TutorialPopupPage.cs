/*
 * Tutorial popup page driven by OnShowTutorialLinkEvent. Its bool shows or hides the page, and its
 * link callback passes feature name, video link and replace flag through SetTutorialLink to the
 * component's SetFullText. Subscriptions are made in Initialize and removed in Dispose.
 */
using System;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class TutorialPopupPage : BasePage
    {
        /// <summary>
        /// Public multicast delegate: Initialize adds the component's SetFullText, and other code
        /// may add handlers as well.
        /// </summary>
        public Action<string, string, bool> SetTutorialLink;

        public TutorialPopupPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }

        public override void Initialize()
        {
            base.Initialize();
            TutorialPopupPageComponent component = page.GetComponent<TutorialPopupPageComponent>();
            // Added with +=, so a second Initialize would make each link call SetFullText twice.
            SetTutorialLink += component.SetFullText;
            
            EventManager.Instance.GetEvent<OnShowTutorialLinkEvent>().boolEvent += ShowHide;
            EventManager.Instance.GetEvent<OnShowTutorialLinkEvent>().openTutorialWindow += ReceiveTutorialLink;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnShowTutorialLinkEvent>().boolEvent -= ShowHide;
            EventManager.Instance.GetEvent<OnShowTutorialLinkEvent>().openTutorialWindow -= ReceiveTutorialLink;
        }

        /// <summary>
        /// Forwards all three values unchanged; with no subscribers the null-conditional call does
        /// nothing.
        /// </summary>
        private void ReceiveTutorialLink(string nameOfFeature, string tutorialVideoLink, bool replaceAllText) => 
            SetTutorialLink?.Invoke(nameOfFeature, tutorialVideoLink, replaceAllText);

        private void ShowHide(bool on)
        {
            if (on)
                Show();
            else
                Hide();
        }
    }
}

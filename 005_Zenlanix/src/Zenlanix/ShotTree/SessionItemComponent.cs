/*
 * Draws one performance-session row of the shot tree and keeps it in step with its data. Bind
 * reads the session from the tree's binding args and sets the selection background, caret and
 * toggles. It then attaches PropertyChanged handlers to the session, to each of its shot groups
 * and to the navigator item, and stores an Unsubscribe delegate that detaches them again. A name
 * change rewrites the title, any shot-group change redraws the details, and a selection or
 * activation change redraws the background. The chosen display parameter is kept on the navigator
 * item, and ReceiveDataSelection copies it down to every group and shot item beneath the session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Battlehub.UIControls;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.ShotTree
{
    public class SessionItemComponent : ShotDataDisplay
    {
        /// <summary>
        /// Bind overwrites this without invoking the previous value, so whatever rebinds this row
        /// must call it first to drop the handlers on the old session.
        /// </summary>
        public Action Unsubscribe;

        [SerializeField]
        public TreeViewExpander Expander;

        [SerializeField]
        TMP_Text Name;

        [SerializeField]
        TMP_Text Date;

        [SerializeField]
        TMP_Text ShotAmount;

        [SerializeField]
        TMP_Text ParameterText;

        [SerializeField]
        Button Edit;

        [SerializeField]
        Image PenIcon;

        [SerializeField]
        Toggle EnabledToggle;

        [SerializeField]
        public Toggle BackgroundToggle;

        [SerializeField]
        Graphic BackgroundImage;

        [SerializeField]
        public Image CaretRegular;

        [SerializeField]
        public Image CaretExpanded;

        [SerializeField]
        public Toggle CarretToggle;

        [SerializeField]
        ViewItemClubComponent clubParent;

        private PerformanceSession session { get; set; }

        /// <summary>
        /// Receives the edit and comparison-toggle callbacks; every use goes through ?., so when it
        /// is null those controls report nothing.
        /// </summary>
        public INavigatorItemActions actions;
        private SessionNavigatorItem sessionNavigatorItem;

        /// <summary>
        /// These constants are compared against PropertyChangedEventArgs.PropertyName in the
        /// handlers below.
        /// </summary>
        private const string PropertyName = "Name";
        private const string Activated = "Activated";
        private const string Selected = "Selected";

        /// <summary>
        /// Order matters: session must be assigned before OnCarretPressed and
        /// SetPartialComparisonToggle run, because both read it to decide caret visibility and
        /// toggle state.
        /// </summary>
        internal void Bind(SessionNavigatorItem sessionNavigatorItem, VirtualizingTreeViewItemDataBindingArgs e, bool editMode, bool isSelected, bool isExpanded)
        {
            this.sessionNavigatorItem = e.Item as SessionNavigatorItem;
            session = this.sessionNavigatorItem.GetData() as PerformanceSession;
            OnSelection(isSelected, this.sessionNavigatorItem.Activated);

            OnCarretPressed(isExpanded);

            RefreshEditListeners();
            EnabledToggle.gameObject.SetActive(!editMode);
            RefreshComparisonListeners();

            //Detailed subscription logic
            PropertyChangedEventHandler rename = SessionPropertyListeners();
            // The session handler reacts only to the Name property and copies the new name into
            // the title text.
            session.PropertyChanged += rename;

            PropertyChangedEventHandler shotGroupHandler = ShotGroupPropertyListeners();
            // Shot groups are subscribed one by one as they exist now; a group added later is not
            // watched until the row is bound again.
            foreach (var item in session.ShotGroups)
            {
                item.PropertyChanged += shotGroupHandler;
            }

            PropertyChangedEventHandler handler = NavigatorItemPropertyListeners();
            sessionNavigatorItem.PropertyChanged += handler;

            // The lambda reads the session property when it runs, so invoking it after a later
            // Bind has replaced session would detach from the newer session's events instead.
            Unsubscribe = () =>
                          {
                              session.PropertyChanged -= rename;
                              sessionNavigatorItem.PropertyChanged -= handler;

                              foreach (var item in session.ShotGroups)
                              {
                                  item.PropertyChanged -= shotGroupHandler;
                              }
                          };


            // Tells the virtualizing tree whether this row has children; a session with no shot
            // groups reports none.
            e.HasChildren = session.ShotGroups.Count > 0;

            SetPartialComparisonToggle();
            SetDetails();
        }

        private PropertyChangedEventHandler SessionPropertyListeners()
        {
            return (sender, args) =>
                   {
                       if (args.PropertyName == PropertyName)
                           Name.text = (sender as PerformanceSession).Name;
                   };
        }


        private PropertyChangedEventHandler ShotGroupPropertyListeners()
        {
            return (sender, args) =>
                   {
                       SetDetails();
                   };
        }

        private PropertyChangedEventHandler NavigatorItemPropertyListeners()
        {
            return (sender, args) =>
                   {
                       // The sender replaces the stored navigator item, so later edit and toggle
                       // callbacks act on whichever item raised the change.
                       sessionNavigatorItem = sender as SessionNavigatorItem;
                       var item = sessionNavigatorItem;

                       switch (args.PropertyName)
                       {
                           case Activated:
                               OnActivation(item.Selected, item.Activated);
                               break;
                           case Selected:
                               OnSelection(item.Selected, item.Activated);
                               break;
                       }
                   };
        }

        private void RefreshEditListeners()
        {
            Edit.onClick.RemoveAllListeners();
            // RemoveAllListeners keeps a recycled row from stacking one click handler per bind.
            // The lambda reads the field at click time, so it targets the item bound last.
            Edit.onClick.AddListener(() => { actions?.OnItemEditPressed(sessionNavigatorItem); });
        }

        private void RefreshComparisonListeners()
        {
            if (EnabledToggle == null)
                return;

            // Listeners are removed before isOn is assigned because setting isOn to a different
            // value fires onValueChanged, which would otherwise report to actions a toggle the
            // user never made.
            EnabledToggle.onValueChanged.RemoveAllListeners();
            EnabledToggle.isOn = sessionNavigatorItem.Enabled;
            EnabledToggle.onValueChanged.AddListener((value) =>
                                                     {
                                                         actions?.OnItemToggled(sessionNavigatorItem, value);
                                                         SetPartialComparisonToggle();
                                                     });
        }

        public void OnSelection(bool isSelected, bool activated)
        {
            SetBackground(BackgroundImage as Image, isSelected, activated);
        }

        public void OnActivation(bool selected, bool activated)
        {
            // if the selection state is false but activated is true, we still want to show the selection.
            SetBackground(BackgroundImage as Image, selected, activated);
        }

        public void OnCarretPressed(bool isExpanded)
        {
            // The lifted comparison is false when session or its ShotGroups is null, so a missing
            // session counts as childless.
            bool hasChildren = session?.ShotGroups?.Count > 0;

            // The expanded caret shows whenever isExpanded is true, while the regular caret shows
            // only for a collapsed session with groups; a collapsed empty session shows neither.
            bool regular = !isExpanded && hasChildren;

            CaretExpanded.enabled = isExpanded;
            SetBackground(CaretExpanded, isExpanded);
            SetBackground(CaretRegular, regular);

            // Copies the state onto the navigator item; this is skipped when no item has been
            // bound yet.
            if (sessionNavigatorItem != null)
                sessionNavigatorItem.Expanded = isExpanded;
        }

        /// <summary>
        /// Alpha is full when isOn or activated and zero otherwise, applied instantly because the
        /// duration is 0. Passing the row background also refreshes the shot total, so every
        /// selection or activation change recounts the shots.
        /// </summary>
        private void SetBackground(Image image, bool isOn, bool activated = false)
        {
            if (image == BackgroundImage)
                SetShotText();

            if (isOn)
                image.CrossFadeAlpha(1f, 0f, false);
            else if (activated)
                image.CrossFadeAlpha(1f, 0f, false);
            else
                image.CrossFadeAlpha(0, 0f, false);
        }

        private void BoldText(bool bold)
        {
            Name.color = bold ? Color.white : Color.black;
            ShotAmount.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;

            if (PenIcon != null)
                PenIcon.color = bold ? Color.black : Color.white;

            if (CaretExpanded != null)
                CaretExpanded.color = bold ? Color.white : Color.black;

            if (CaretRegular != null)
                CaretRegular.color = bold ? Color.white : Color.black;
        }

        /// <summary>
        /// Sums the shot counts over all groups: groups holding 3 and 5 shots give "8", and a
        /// session with no groups shows "0".
        /// </summary>
        private void SetShotText()
        {
            var amount = 0;
            var groups = session.ShotGroups;
            foreach (var item in groups)
            {
                amount += item.Shots.Count;
            }

            ShotAmount.text = amount.ToString();
        }

        /// <summary>
        /// With no groups both counts are 0, so an empty session shows the full image, unlike the
        /// shot-group row, which requires at least one shot.
        /// </summary>
        private void SetPartialComparisonToggle()
        {
            if (AllChildrenVisible())
                GetComponentInChildren<ThreeStateToggleComponent>()?.HandleOnFullImageSwap();
            else
                GetComponentInChildren<ThreeStateToggleComponent>()?.HandleOnPartialImageSwap();
        }
        
        private int NumberOfVisibileChildren()
        {
            var groups = session.ShotGroups;
            var amount = 0;
            foreach (var item in groups)
                if (item.Enabled)
                    amount++;

            return amount;
        }

        private bool AllChildrenVisible()
        {
            // Example: 4 groups with 3 enabled gives 4 != 3, so the toggle shows its partial
            // image.
            var amount = session.ShotGroups.Count;
            var visible = NumberOfVisibileChildren();

            return amount == visible;
        }

        /// <summary>
        /// The value is stored on the navigator item. Carry is returned before an item is bound,
        /// and the setter does nothing in that case.
        /// </summary>
        private ShotParameter chosenParameter
        {
            get
            {
                if (sessionNavigatorItem != null)
                    return sessionNavigatorItem.chosenDisplayParameter;

                return ShotParameter.Carry;
            }
            set
            {
                if (sessionNavigatorItem != null)
                    sessionNavigatorItem.chosenDisplayParameter = value;
            }
        }

        public void SetChosenParameter(ShotParameter param)
        {
            chosenParameter = param;
        }

        private void SetDetails()
        {
            // The parameter label is set even when session is null; the name, date and club
            // display need a session.
            ParameterText.text = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(chosenParameter).Name;

            if (session != null)
            {
                Name.text = session.Name;
                Date.text = CreatedToDate(session.Created);

                clubParent.ShowManyClubs(session);
            }
        }

        private string CreatedToDate(string created)
        {
            // Uses only the part of Created before the first space and reads it as month/day/year
            // split on '/'. Fewer than three parts makes the indexing throw.
            var split = session.Created.Split(' ')[0].Split('/');
            string month = split[0];
            string day = split[1];
            string year = split[2];

            // English uses fixed abbreviations; other languages take the full month name from
            // LanguageProcessor by an upper-case key.
            bool english = false;
            if (LanguageProcessor.CurrentLanguage == "English")
                english = true;

            // Only unpadded numbers match, so a month of "03" matches no case and is printed as it
            // stands.
            switch (month)
            {
                case "1":
                {
                    month = english ? "Jan." : LanguageProcessor.GetString("JANUARY");
                    break;
                }

                case "2":
                {
                    month = english ? "Feb." : LanguageProcessor.GetString("FEBRUARY");
                    break;
                }

                case "3":
                {
                    month = english ? "Mar." : LanguageProcessor.GetString("MARCH");
                    break;
                }

                case "4":
                {
                    month = english ? "Apr." : LanguageProcessor.GetString("APRIL");
                    break;
                }

                case "5":
                {
                    month = english ? "May" : LanguageProcessor.GetString("MAY");
                    break;
                }

                case "6":
                {
                    month = english ? "Jun." : LanguageProcessor.GetString("JUNE");
                    break;
                }

                case "7":
                {
                    month = english ? "Jul." : LanguageProcessor.GetString("JULY");
                    break;
                }

                case "8":
                {
                    month = english ? "Aug." : LanguageProcessor.GetString("AUGUST");
                    break;
                }

                case "9":
                {
                    month = english ? "Sept." : LanguageProcessor.GetString("SEPTEMBER");
                    break;
                }

                case "10":
                {
                    month = english ? "Oct." : LanguageProcessor.GetString("OCTOBER");
                    break;
                }

                case "11":
                {
                    month = english ? "Nov." : LanguageProcessor.GetString("NOVEMBER");
                    break;
                }

                case "12":
                {
                    month = english ? "Dec." : LanguageProcessor.GetString("DECEMBER");
                    break;
                }
            }

            // For example, month "3" with English active yields "Mar." followed by the day, a
            // comma and the year.
            return $"{month} {day}, {year}";
        }

        /// <summary>
        /// Always a one-element list holding the current parameter.
        /// </summary>
        public override List<ShotParameter> SendDataSelection()
        {
            return new List<ShotParameter>() {chosenParameter};
        }

        public override void ReceiveDataSelection(List<ShotParameter> parameters)
        {
            // Only the first entry is used; an empty list throws here.
            chosenParameter = parameters[0];
            SetDetails();
            if (session == null) return;

            // Copies the parameter onto every group and shot navigator item under this session, so
            // those items carry the same choice.
            foreach (var group in session.ShotGroups)
            {
                group.NavigatorItem.chosenDisplayParameter = chosenParameter;
                foreach (var shot in group.Shots)
                {
                    shot.NavigatorItem.chosenDisplayParameter = chosenParameter;
                }
            }
        }
    }
}

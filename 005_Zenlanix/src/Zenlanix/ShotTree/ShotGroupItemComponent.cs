/*
 * Draws one shot-group row of the shot tree: name, colour, shot count, club, and the group's
 * average for the chosen display parameter with its unit. Bind stores the group and its navigator
 * item. UpdateSubscriptionPack then detaches the previous handlers, attaches new ones to the group
 * and the navigator item, and recomputes the average into groupDataInfo, which SetDetails renders.
 * Unit-system changes, shot-group comparisons and Parameter changes on the navigator item all
 * rerun UpdateSubscriptionPack and SetDetails, so the shown value follows them. A three-state
 * toggle image marks whether every shot of the group is enabled.
 */
using System;
using System.ComponentModel;
using Battlehub.UIControls;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.ShotTree
{
    public class ShotGroupItemComponent : MonoBehaviour
    {
        public Action Unsubscribe;
        public INavigatorItemActions actions;

        [SerializeField]
        private TreeViewExpander Expander;

        [SerializeField]
        private TMP_Text Name;

        [SerializeField]
        private Image ShotGroupColor;

        [SerializeField]
        private TMP_Text ShotCount;

        [SerializeField]
        private TMP_Text ParameterText;

        [SerializeField]
        private Toggle ComparisonToggle;

        [SerializeField]
        private Button Edit;

        [SerializeField]
        private Image PenIcon;

        [SerializeField]
        private Toggle BackgroundToggle;

        [SerializeField]
        private Image BackgroundImage;

        [SerializeField]
        private Image CaretRegular;

        [SerializeField]
        private Image CaretExpanded;

        [SerializeField]
        private Toggle CarretToggle;

        [SerializeField]
        private Image TopShadow;

        [SerializeField]
        private Image BotShadow;

        [SerializeField]
        private ViewItemClubComponent clubParent;

        /// <summary>
        /// Holds the group's average for the chosen parameter. It is recomputed only in
        /// UpdateSubscriptionPack; SetDetails and RespondToDataInfoUpdate just print it.
        /// </summary>
        private DataInfo groupDataInfo;

        private ShotGroup shotGroup { get; set; }
        private ShotGroupNavigatorItem shotGroupNavigatorItem;

        private const string PropertyName = "Name";
        private const string PropertyNameEnabled = "Enabled";
        private const string Activated = "Activated";
        private const string Selected = "Selected";
        private const string Parameter = "Parameter";


        /// <summary>
        /// The subscriptions to global services live only while the row is enabled, so a disabled
        /// row does not redraw on unit or comparison changes.
        /// </summary>
        private void OnEnable()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += UnitDisplaySettingsOnNotifyUnitSystemChange;
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += OnShotGroupCompare;
        }

        private void OnDisable()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= UnitDisplaySettingsOnNotifyUnitSystemChange;
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= OnShotGroupCompare;
        }

        private void OnShotGroupCompare(Zenlanix.DataStructures.Shot.ShotGroupDataModel.ShotGroupsForComparison args)
        {
            UpdateSubscriptionPack();
            SetDetails();
        }

        private void UnitDisplaySettingsOnNotifyUnitSystemChange(UnitSystem system)
        {
            UpdateSubscriptionPack();
            SetDetails();
        }

        // Following function is called per item engagement
        internal void Bind(ShotGroupNavigatorItem shotGroupNavigatorItem, VirtualizingTreeViewItemDataBindingArgs e,
                           bool editMode, bool isSelected, bool isExpanded)
        {
            // shotGroup must be set before OnCarretPressed, which counts its shots, and before
            // UpdateSubscriptionPack, which subscribes to it.
            this.shotGroupNavigatorItem = shotGroupNavigatorItem;
            shotGroup = shotGroupNavigatorItem.GetData() as ShotGroup;
            OnCarretPressed(isExpanded);
            OnSelection(isSelected, this.shotGroupNavigatorItem.Activated);
            ComparisonToggle.gameObject.SetActive(!editMode);
            UpdateSubscriptionPack();
            e.HasChildren = shotGroup.Shots.Count > 0;
            SetDetails();
        }

        private void UpdateSubscriptionPack()
        {
            // Detaching first keeps a reused row from holding handlers on a group it no longer
            // shows. On the first bind Unsubscribe is null and nothing runs.
            Unsubscribe?.Invoke();

            RefreshComprisonListeners();
            RefreshEditListeners();

            PropertyChangedEventHandler handler = ShotGroupPropertyListeners();
            shotGroup.PropertyChanged += handler;

            PropertyChangedEventHandler activator = NavigatorPropertyListeners();
            shotGroupNavigatorItem.PropertyChanged += activator;

            var dataFactory = ServiceLocator.Instance.ViewDataFactory;

            // Takes the average over the group's shots for the current parameter; this is the
            // value the parameter label shows.
            groupDataInfo = dataFactory.GetDataInfoFromGroup(shotGroup, chosenParameter, CalculationType.Average);

            // Copying into locals lets the Unsubscribe lambda detach from exactly the objects
            // subscribed here, even after the fields point elsewhere.
            var boundShotGroup = shotGroup;
            var boundItem = shotGroupNavigatorItem;
            Unsubscribe = () =>
                          {
                              boundShotGroup.PropertyChanged -= handler;
                              boundItem.PropertyChanged -= activator;
                          };
        }

        private PropertyChangedEventHandler ShotGroupPropertyListeners()
        {
            return (sender, args) =>
                   {
                       switch (args.PropertyName)
                       {
                           // An Enabled change only resyncs the comparison toggle and its
                           // three-state image.
                           case PropertyNameEnabled:
                           {
                               RefreshComprisonListeners();

                               break;
                           }

                           case PropertyName:
                           {
                               Name.text = (sender as ShotGroup).Name;
                               SetDetails();
                               break;
                           }
                           // Any other property redraws the row from the current fields and the
                           // stored groupDataInfo.
                           default:
                           {
                               SetDetails();
                               break;
                           }
                       }
                   };
        }

        private PropertyChangedEventHandler NavigatorPropertyListeners()
        {
            return (sender, args) =>
                   {
                       // The sender replaces the stored navigator item, so later edit and toggle
                       // callbacks act on the item that raised the change.
                       shotGroupNavigatorItem = sender as ShotGroupNavigatorItem;
                       var item = shotGroupNavigatorItem;

                       switch (args.PropertyName)
                       {
                           // Activated and Selected both go to OnSelection, which weighs the two
                           // flags together.
                           case Activated:
                               OnSelection(item.Selected, item.Activated);
                               break;
                           case Selected:
                               OnSelection(item.Selected, item.Activated);
                               break;
                           case PropertyNameEnabled:
                               RefreshComprisonListeners();
                               break;
                           // A Parameter change recomputes the average for the new parameter
                           // before redrawing.
                           case Parameter:
                               UpdateChosenParameter();
                               break;
                       }
                   };
        }

        private void RefreshEditListeners()
        {
            Edit.onClick.RemoveAllListeners();
            Edit.onClick.AddListener(() => { actions?.OnItemEditPressed(shotGroupNavigatorItem); });
        }

        private void RefreshComprisonListeners()
        {
            if (ComparisonToggle == null)
                return;

            // Delegate equality compares target and method, so the fresh method-group delegate
            // removes the one added earlier. Removing it before setting isOn keeps that
            // programmatic change from reaching toggleListener and reporting a toggle to actions.
            ComparisonToggle.onValueChanged.RemoveListener(toggleListener);
            ComparisonToggle.isOn = shotGroupNavigatorItem.Enabled;
            ComparisonToggle.onValueChanged.AddListener(toggleListener);


            SetPartialComparisonToggle();
        }

        private void toggleListener(bool value)
        {
            actions?.OnItemToggled(shotGroupNavigatorItem, value);
            SetPartialComparisonToggle();
        }

        public void OnSelection(bool isSelected, bool activated)
        {
            // The background toggle is locked while the row is selected or activated, and the
            // background shows full alpha in either case.
            bool selected = isSelected || activated;

            if (BackgroundToggle != null)
                BackgroundToggle.interactable = !selected;

            SetBackground(BackgroundImage, isSelected, activated);
        }

        public void OnActivation(bool selected, bool activated)
        {
            // if the selection state is false but activated is true, we still want to show the selection.
            SetBackground(BackgroundImage, selected, activated);
        }

        public void OnCarretPressed(bool isExpanded)
        {
            bool hasChildren = shotGroup?.Shots?.Count > 0;

            // Example: isExpanded true with 0 shots makes expanded and regular both false, so
            // neither caret gets full alpha and the navigator item is stored as collapsed.
            bool expanded = isExpanded && hasChildren;

            bool regular = !isExpanded && hasChildren;

            CaretExpanded.enabled = isExpanded;
            SetBackground(CaretExpanded, expanded);
            SetBackground(CaretRegular, regular);

            if (shotGroupNavigatorItem != null)
                shotGroupNavigatorItem.Expanded = isExpanded && hasChildren;
        }

        /// <summary>
        /// Alpha is full when isOn or partial and zero otherwise, applied at once.
        /// </summary>
        private void SetBackground(Image image, bool isOn, bool partial = false)
        {
            if (isOn)
                image.CrossFadeAlpha(1f, 0f, false);
            else if (partial)
                image.CrossFadeAlpha(1f, 0f, false);
            else
                image.CrossFadeAlpha(0, 0f, false);
        }

        /// <summary>
        /// Requires a bound group, because the name, count and colour lines read shotGroup
        /// directly.
        /// </summary>
        private void SetDetails()
        {
            if (Name != null)
                Name.text = shotGroup.Name;

            if (ShotCount != null)
                ShotCount.text = shotGroup.Shots.Count.ToString();

            if (ShotGroupColor != null)
                ShotGroupColor.color = shotGroup.Color;

            if (shotGroup != null)
                clubParent.ShowSingleClub(shotGroup);

            // With no groupDataInfo, both null-conditional calls give null and the label becomes a
            // single space.
            if (ParameterText != null)
                ParameterText.text = groupDataInfo?.DisplayValue() + " " + groupDataInfo?.GetUnit();
        }

        private void SetPartialComparisonToggle()
        {
            if (AllChildrenVisible())
                GetComponentInChildren<ThreeStateToggleComponent>()?.HandleOnFullImageSwap();
            else
                GetComponentInChildren<ThreeStateToggleComponent>()?.HandleOnPartialImageSwap();
        }

        private int NumberOfVisibileChildren()
        {
            var shots = shotGroup.Shots;
            var amount = 0;
            foreach (var item in shots)
                if (item.Enabled)
                    amount++;

            return amount;
        }

        private bool AllChildrenVisible()
        {
            var amount = shotGroup.Shots.Count;
            var visible = NumberOfVisibileChildren();

            // Requires at least one shot: 0 shots gives false and the partial image, while 5 of 5
            // enabled gives the full image.
            return amount == visible && amount > 0;
        }

        /// <summary>
        /// Redraws the label from the stored groupDataInfo.
        /// </summary>
        public void RespondToDataInfoUpdate(DataInfo info)
        {
            ParameterText.text = groupDataInfo?.DisplayValue() + " " + groupDataInfo?.GetUnit();
        }

        /// <summary>
        /// Read-only here; the value lives on the navigator item and falls back to Carry before one
        /// is bound.
        /// </summary>
        private ShotParameter chosenParameter
        {
            get
            {
                if (shotGroupNavigatorItem != null)
                    return shotGroupNavigatorItem.chosenDisplayParameter;

                return ShotParameter.Carry;
            }
        }

        /// <summary>
        /// Public entry point that recomputes the average and redraws, the same work the Parameter
        /// notification triggers.
        /// </summary>
        public void UpdateChosenParameter()
        {
            UpdateSubscriptionPack();
            SetDetails();
        }
    }
}

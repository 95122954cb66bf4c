/*
 * Drives one Unity row of the shot tree view. After Bind attaches it to a shot node, it shows the
 * shot's title, the chosen parameter's value with its unit, the enabled toggle, and a background
 * whose opacity follows selection and activation. UpdateSubscriptionPack is the central step: it
 * detaches the previous handlers, rewires the toggle, attaches property handlers to the node and
 * the shot's ball data, and fetches fresh display data. Bind, a unit system change, a group
 * comparison and a parameter change each rerun it and then redraw through SetDetails. Service
 * events are registered in OnEnable and removed in OnDisable, so a disabled row stops reacting.
 */
using System;
using MiveZa;
using TMPro;
using Battlehub.UIControls;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.DataStructures.Shot;
using Zenlanix.UnitDisplay;

namespace Zenlanix.ShotTree
{
    public class ShotItemComponent : MonoBehaviour
    {
        /// <summary>
        /// Holds the detach action for the handlers added by the latest UpdateSubscriptionPack; it
        /// is null before the first bind.
        /// </summary>
        public Action Unsubscribe; // Set from the controller, used to remove the subscription when necessary

        /// <summary>
        /// When this is null, flipping the enabled toggle changes only the toggle itself.
        /// </summary>
        public INavigatorItemActions actions;

        [SerializeField]
        private TreeViewExpander Expander;

        [SerializeField]
        private TMP_Text Name;
        [SerializeField]
        private TMP_Text ParameterText;

        [SerializeField]
        private Toggle EnabledToggle;
        [SerializeField]
        private Image EyeImage;

        [SerializeField]
        private Toggle BackgroundToggle;
        [SerializeField]
        private Image BackgroundImage;
        [SerializeField]
        private Image TopShadow;
        [SerializeField]
        private Image BotShadow;
        [SerializeField]
        private GameObject PoundSign;

        private DataInfo shotDataInfo;
        private PerformanceShot shot;
        private ShotNavigatorItem shotNavigatorItem;

        private const string PropertyNameCarry = "FlightCarryDistance_M";
        private const string PropertyNameTotal = "FlightTotalDistance_M";
        private const string Activated = "Activated";
        private const string Selected = "Selected";
        private const string Parameter = "Parameter";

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

        private void OnShotGroupCompare(ShotGroupDataModel.ShotGroupsForComparison args)
        {
            UpdateSubscriptionPack();
            SetDetails();
        }

        private void UnitDisplaySettingsOnNotifyUnitSystemChange(UnitSystem system)
        {
            UpdateSubscriptionPack();
            SetDetails();
        }

        internal void Bind(ShotNavigatorItem shotNavigatorItem, VirtualizingTreeViewItemDataBindingArgs e, bool isSelected)
        {
            this.shot = shotNavigatorItem.Shot;
            this.shotNavigatorItem = shotNavigatorItem;
            // Gives the shot a back-reference to the row that currently displays it.
            shot.m_MyShotComponent = this;
            
            // The row shows as selected if either the tree view or the node says so.
            OnSelection(isSelected || this.shotNavigatorItem.Selected, this.shotNavigatorItem.Activated);
            UpdateSubscriptionPack();
            // Shot rows are leaves in the tree view.
            e.HasChildren = false;

            SetDetails();
        }

        private void UpdateSubscriptionPack()
        {
            // Runs first so that a rebound row drops the handlers for its previous shot, which
            // would otherwise redraw this row when that shot changed.
            Unsubscribe?.Invoke();

            RefreshComparisonListeners();

            var shotHandler = ShotPropertyListeners();
            shot.BallData.PropertyChanged += shotHandler;
            var navigatorHandler = NavigatorPropertyListeners();
            shotNavigatorItem.PropertyChanged += navigatorHandler;

            // Fetched with chosenParameter read from the node, so running this after a parameter
            // change shows the new parameter.
            shotDataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, chosenParameter);

            // The closure captures these locals rather than the fields, so it detaches from the
            // objects it attached to even after the fields point at a new shot.
            var boundItem = shotNavigatorItem;
            var boundBallData = shot.BallData;
            Unsubscribe = () =>
            {
                boundItem.PropertyChanged -= navigatorHandler;
                boundBallData.PropertyChanged -= shotHandler;
            };
        }

        private System.ComponentModel.PropertyChangedEventHandler ShotPropertyListeners()
        {
            return (sender, args) =>
            {
                // Only the carry and total distance properties trigger a redraw; other ball data
                // changes are ignored.
                switch (args.PropertyName)
                {
                    case PropertyNameCarry:
                        SetDetails();
                        break;
                    case PropertyNameTotal:
                        SetDetails();
                        break;
                }
            };
        }

        private System.ComponentModel.PropertyChangedEventHandler NavigatorPropertyListeners()
        {
            return (sender, args) =>
            {
                // The field is reset to the node that raised the event, and the switch below uses
                // that node.
                shotNavigatorItem = sender as ShotNavigatorItem;
                var shotNav = shotNavigatorItem;

                switch (args.PropertyName)
                {
                    case Activated:
                        OnActivation(shotNav.Selected, shotNav.Activated);
                        break;
                    case Selected:
                        OnSelection(shotNav.Selected, shotNav.Activated);
                        break;
                    case Parameter:
                        // This rebuilds the whole subscription pack, including replacing the
                        // handler that is currently running.
                        UpdateChosenParameter();
                        break;
                }
            };
        }

        // Called when the unity UI object is bound, a new item is created, or a property is changed
        private void RefreshComparisonListeners()
        {
            // Assigning a changed isOn value invokes onValueChanged. Clearing listeners first
            // keeps the previous binding's listener from firing, and adding the new one afterwards
            // keeps the initial value from being reported as a toggle.
            EnabledToggle.onValueChanged.RemoveAllListeners();
            EnabledToggle.isOn = shotNavigatorItem.Enabled;
            EnabledToggle.onValueChanged.AddListener((value) =>
                        {
                            actions?.OnItemToggled(shotNavigatorItem, value);
                        });
        }

        public void OnSelection(bool isSelected, bool activated)
        {
            if(BackgroundToggle != null)
            {
                // A selected row cannot be switched off through its background.
                BackgroundToggle.interactable = !isSelected;
                BackgroundToggle.isOn = isSelected;
            }

            SetBackground(BackgroundImage, isSelected, activated);
        }

        public void OnActivation(bool selected, bool activated)
        {
            SetBackground(BackgroundImage, selected, activated);
        }

        // Hide and show backgrounds of the shot items
        private void SetBackground(Image bg, bool selected, bool activated = false)
        {
            // Show the selected shot
            if (selected)
            {
                // A duration of zero applies the alpha at once. Selection wins over activation: a
                // row both selected and activated is fully opaque, a row only activated is at
                // half, and any other row is at zero.
                bg.CrossFadeAlpha(1, 0f, ignoreTimeScale: false);
            }
            // Lighten the comparison shot
            else if (activated)
            {
                bg.CrossFadeAlpha(0.5f, 0f, ignoreTimeScale: false);
            }
            // Set them back to normal
            else
            {
                bg.CrossFadeAlpha(0f, 0f, ignoreTimeScale: false);
            }
        }

        private void SetDetails()
        {
            // Without display data the parameter text keeps its previous value, but the name is
            // still refreshed.
            if (shotDataInfo != null)
            {
                // For example, a display value of 150 with unit m shows "150 m".
                ParameterText.text = shotDataInfo.DisplayValue() + " " + shotDataInfo.GetUnit();
            }

                Name.text = shotNavigatorItem.Title;
        }

        public void RespondToDataInfoUpdate(DataInfo info)
        {
            ParameterText.text = info.DisplayValue() + " " + info.GetUnit();
        }

        // The Parameter currently being displayed (Carry/Total)
        private Zenlanix.UnitDisplay.ShotParameter chosenParameter
        {
            get
            {
                // With no bound node the getter falls back to Carry, and the setter is ignored.
                if (shotNavigatorItem != null)
                    return shotNavigatorItem.chosenDisplayParameter;

                return Zenlanix.UnitDisplay.ShotParameter.Carry;
            }
            set
            {
                if (shotNavigatorItem != null)
                    shotNavigatorItem.chosenDisplayParameter = value;
            }
        }

        public void UpdateChosenParameter()
        {
            UpdateSubscriptionPack();
            SetDetails();
        }


        // When clicked, bring up the club screen for this shot
        public void OnClickInfoButton()
        {
            // The shot doesn't exist, so don't bother trying to display the card
            if (shot == null)
                return;

            AppManager.g_Inst.DisplayClubScreenForShot(shot);
        }

        public void NotifyEnabledChanged(bool bEnabled)
        {
            // Note this will change the displayed value but NOT trigger any "IsHiding" logic that would 
            // upate the underlying data model.
            if (EnabledToggle.isOn != bEnabled)
            {
                EnabledToggle.isOn = bEnabled;
            }
        }
    }
}

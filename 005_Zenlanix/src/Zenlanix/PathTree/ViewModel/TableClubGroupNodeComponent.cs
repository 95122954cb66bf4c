/*
 * Drives one shot-group row of the table view. It shows the group's color, a stamp built from the
 * group's name and tags, one averaged value for the view model's current parameter, and average
 * and standard-deviation rows over the table's parameter list. Initialize casts the view model,
 * paints the colors and text, then Subscribe attaches handlers for view-model events, language,
 * unit and polarity settings, the color theme, horizontal scroll and tree-resize events. Terminate
 * removes the same handlers. Most handlers end in SetAllText and SetAggregateValues, which read
 * ShotGroup from modelObject and TableParameters from the view model, so Initialize must have run
 * first. A separate edit-stream subscription made at injection keeps the stamp current when the
 * group with the same id is edited.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Zenlanix.PathTree.Nodes;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UnitDisplay;
using MiveZa.UI.Reports.TableScreen;
using TMPro;
using UniRx;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.PathTree.ViewModel
{
    public class TableClubGroupNodeComponent : NodeComponent
    {
        #region SERIALIZED FIELDS

        [SerializeField] private Image[] imageGroupColor;
        [SerializeField] private TMP_Text textStamp;
        [SerializeField] private TableAggregateRowComponent avgRow;
        [SerializeField] private TableAggregateRowComponent stdRow;
        [SerializeField] private TableShotColumnComponent shotColumn;
        [SerializeField] private TMP_Text textAverageParameter;
        [SerializeField] private TMP_Text avgLabel;
        [SerializeField] private TMP_Text stdLabel;
        [SerializeField] private BaseScrollRect _scrollRect;

        #endregion SERIALIZED FIELDS

        #region NON SERIALIZED FIELDS

        private TableClubGroupNodeViewModel tableClubGroupNodeViewModel;
        /// <summary>
        /// Null when modelObject is not a ShotGroup; every text and aggregate method reads the
        /// group through this property.
        /// </summary>
        private ShotGroup ShotGroup => modelObject as ShotGroup;

        #endregion NON SERIALIZED FIELDS

        #region CONSTANTS

        /// <summary>
        /// Language key that is looked up and lower-cased when the group holds no shots.
        /// </summary>
        private const string EmptyKey = "empty";
        /// <summary>
        /// Separator placed between tag names in the stamp, as in "Driver A, B".
        /// </summary>
        private const string Comma = ", ";
        public ShotGroup GetShotGroup()
        {
            return ShotGroup;
        }

        #endregion CONSTANTS

        #region INJECTS

        private IUiManager _uiManager;
        private DataSystemFacade _dataSystemFacade;

        [Inject]
        void Constructor(IUiManager uiManager,
            DataSystemFacade dataSystemFacade, ISessionRepoDataSource sessionRepoDataSource)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
            
            // AddTo(this) ties this subscription to the GameObject's lifetime, not to Initialize
            // and Terminate, so edits can arrive before Initialize; UpdateShotGroup checks for a
            // null ShotGroup for that case.
            sessionRepoDataSource.OnEditShotGroupObservable.Subscribe(UpdateShotGroup).AddTo(this);
        }

        #endregion INJECTS

        #region NODECOMPONENT OVERRIDES

        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);

            // A view model of another type yields null here and is reported as
            // ArgumentNullException.
            tableClubGroupNodeViewModel = viewModel as TableClubGroupNodeViewModel;

            if (tableClubGroupNodeViewModel is null)
            {
                throw new ArgumentNullException(
                    $"{nameof(tableClubGroupNodeViewModel)} was null on {nameof(Initialize)}");
            }

            // Color, text and theme are set before subscribing, so the row is complete before any
            // event refreshes it; SetAllText needs the view model field assigned above.
            SetImageGroupColor(ShotGroup);

            SetAllText();

            SetColor();

            Subscribe();
        }

        public override void Terminate()
        {
            base.Terminate();
            Unsubscribe();
        }
        
        #endregion NODECOMPONENT OVERRIDES

        #region DATA SUBSCRIPTION METHODS

        private void Subscribe()
        {
            tableClubGroupNodeViewModel.OnSetActiveGroup += HandleOnSetActive;
            tableClubGroupNodeViewModel.OnSetTableParameters += HandleOnSetTableParameters;
            tableClubGroupNodeViewModel.onSetTableHorizontalScrollbar += HandleOnSetTableHorizontalScrollbar;
            tableClubGroupNodeViewModel.onSetTableParentScrollRect += HandleOnSetTableParentScrollRect;
            tableClubGroupNodeViewModel.OnShotUpdated += HandleOnShotUpdated;
            tableClubGroupNodeViewModel.OnSetShotParameter += HandleOnSetShotParameter;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += HandleOnPolarityChange;
            _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveManagerChange;

            var controller = ServiceLocator.Instance.ColorChangeController;
            controller.OnChangeColorTheme += SetColor;

            // Keeps this row's scroll position in step with the table-wide horizontal scroll
            // event.
            EventManager.Instance.GetEvent<OnTableScrolledHorizontally>().floatEvent += HandleOnHorizontalScroll;

            var expandEvent = EventManager.Instance.GetEvent<OnShotTreeResizeEvent>() as OnShotTreeResizeEvent;
            expandEvent!.expansionEvent += RespondToExpansion;
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _scrollRect });
            // Width is set once per Subscribe call, after all handlers are attached.
            SetTableWidth();
        }

        /// <summary>
        /// Must mirror Subscribe handler for handler; one left attached would keep calling into
        /// this component after Terminate.
        /// </summary>
        private void Unsubscribe()
        {
            tableClubGroupNodeViewModel.OnSetActiveGroup -= HandleOnSetActive;
            tableClubGroupNodeViewModel.OnSetTableParameters -= HandleOnSetTableParameters;
            tableClubGroupNodeViewModel.onSetTableHorizontalScrollbar -= HandleOnSetTableHorizontalScrollbar;
            tableClubGroupNodeViewModel.onSetTableParentScrollRect -= HandleOnSetTableParentScrollRect;
            tableClubGroupNodeViewModel.OnShotUpdated -= HandleOnShotUpdated;
            tableClubGroupNodeViewModel.OnSetShotParameter -= HandleOnSetShotParameter;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= HandleOnPolarityChange;
            _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveManagerChange;

            var controller = ServiceLocator.Instance.ColorChangeController;
            controller.OnChangeColorTheme -= SetColor;

            EventManager.Instance.GetEvent<OnTableScrolledHorizontally>().floatEvent -= HandleOnHorizontalScroll;

            var expandEvent = EventManager.Instance.GetEvent<OnShotTreeResizeEvent>() as OnShotTreeResizeEvent;
            expandEvent!.expansionEvent -= RespondToExpansion;
        }

        /// <summary>
        /// position is normalized, 0 at the left edge and 1 at the right; the Unity null check also
        /// covers a scroll rect that has been destroyed.
        /// </summary>
        private void HandleOnHorizontalScroll(float position)
        {
            if (_scrollRect != null)
            {
                _scrollRect.horizontalNormalizedPosition = position;
            }
        }

        #endregion DATA SUBSCRIPTION METHODS

        private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
        {
        }

        #region VIEW MODEL HANDLERS

        private void HandleOnSetActive(object sender, bool isActive)
        {
        }

        /// <summary>
        /// Runs when the column list changes: aggregates are recomputed for the new list and the
        /// scroll area is resized to the header.
        /// </summary>
        private void HandleOnSetTableParameters(object sender, List<ShotParameter> parameters)
        {
            SetAggregateValues(parameters);

            SetRectSize();
        }

        private void HandleOnSetTableHorizontalScrollbar(object sender, Scrollbar scrollbar)
        {
            // Binds the table's shared scrollbar to this row's scroll rect.
            _scrollRect.horizontalScrollbar = scrollbar;
        }

        private void HandleOnSetTableParentScrollRect(object sender, ScrollRect scrollRect)
        {
            _scrollRect.SetParent(scrollRect);
        }

        private void HandleOnSetShotParameter(object sender, ShotParameter shotParameter)
        {
            SetTextAverageParameter(ShotGroup, shotParameter);
        }

        /// <summary>
        /// A shot change affects the stamp, the average text and the aggregate rows; aggregates are
        /// skipped until the view model has a parameter list.
        /// </summary>
        private void HandleOnShotUpdated(object sender, EventArgs e)
        {
            SetAllText();
            var shotParameters = tableClubGroupNodeViewModel.TableParameters;
            if (shotParameters != null) SetAggregateValues(shotParameters);
        }

        #endregion VIEW MODEL HANDLERS

        #region DATA HANDLERS

        private void HandleLanguageChange(string language)
        {
            SetAllText();
        }

        /// <summary>
        /// Same refresh as a shot update, so the converted values and units are redrawn.
        /// </summary>
        private void HandleOnUnitSystemChange(UnitSystem system)
        {
            SetAllText();
            var shotParameters = tableClubGroupNodeViewModel.TableParameters;
            if (shotParameters != null) SetAggregateValues(shotParameters);
        }

        private void HandleOnSpinDisplayChange(SpinDisplay spin)
        {
            SetAllText();
        }

        /// <summary>
        /// Same refresh as a shot update.
        /// </summary>
        private void HandleOnPolarityChange(Polarity polarity)
        {
            SetAllText();
            var shotParameters = tableClubGroupNodeViewModel.TableParameters;
            if (shotParameters != null) SetAggregateValues(shotParameters);
        }

        private void RespondToExpansion(bool arg1, bool arg2)
        {
            SetRectSize();
        }

        /// <summary>
        /// Sets the scroll area's width to the table header width minus 160 and keeps its height;
        /// for example, a 1000-wide header gives 840. With no TableView in the scene the width
        /// falls to 0. FindObjectOfType searches the scene on every call.
        /// </summary>
        private void SetRectSize()
        {
            var tableView = FindObjectOfType<TableView>();
            var rectTransform = _scrollRect.GetComponent<RectTransform>();

            if (tableView == null)
            {
                rectTransform.sizeDelta = new Vector2(0, rectTransform.sizeDelta.y);
            }
            else
            {
                var parentWidth = tableView.GetHeaderRect().rect.width - 160;
                rectTransform.sizeDelta = new Vector2(parentWidth, rectTransform.sizeDelta.y);
            }
        }

        #endregion DATA HANDLERS

        #region MEMBER FUNCTIONS

        /// <summary>
        /// Paints every image in imageGroupColor with the group's color.
        /// </summary>
        private void SetImageGroupColor(ShotGroup shotGroup)
        {
            foreach (var imageColor in imageGroupColor)
            {
                imageColor.color = shotGroup.Color;
            }
        }

        /// <summary>
        /// Refreshes the stamp and the single averaged value only; the aggregate rows are redrawn
        /// separately by SetAggregateValues.
        /// </summary>
        private void SetAllText()
        {
            SetTextStamp(ShotGroup);
            SetTextAverageParameter(ShotGroup, tableClubGroupNodeViewModel.ShotParameter);
        }

        /// <summary>
        /// Builds "Name tag1, tag2". A null name becomes empty, a space is added only when tags
        /// exist, and no separator follows the last tag. For name "Driver" with tags A and B the
        /// loop yields "Driver A, B"; with no tags the result is just "Driver".
        /// </summary>
        private void SetTextStamp(ShotGroup shotGroup)
        {
            var stampBuilder = new StringBuilder(shotGroup.Name ?? "");

            if (shotGroup.Tags != null && shotGroup.Tags.Count > 0)
            {
                stampBuilder.Append(" ");

                for (var i = 0; i < shotGroup.Tags.Count; i++)
                {
                    stampBuilder.Append(shotGroup.Tags[i].name);

                    if (i != shotGroup.Tags.Count - 1)
                    {
                        stampBuilder.Append(Comma);
                    }
                }
            }

            textStamp.text = stampBuilder.ToString();
        }

        /// <summary>
        /// The shot column is filled from the group alone, while the average and standard-deviation
        /// rows compute over the given parameters.
        /// </summary>
        private void SetAggregateValues(List<ShotParameter> parameters)
        {
            shotColumn.SetValues(ShotGroup);
            avgRow.SetValues(ShotGroup, parameters, CalculationType.Average);
            stdRow.SetValues(ShotGroup, parameters, CalculationType.StdDev);
        }

        /// <summary>
        /// In the SignatureFitState workflow the value is hidden and nothing else runs. Otherwise
        /// the average DataInfo is fetched even when it goes unused. A group with no shots shows
        /// the localized empty word in lower case. Any other group shows the value, a space, and
        /// the localized unit wrapped in a size-8 rich-text tag: a value of 250 becomes "250
        /// &lt;size=8&gt;" + unit + "&lt;/size&gt;".
        /// </summary>
        private void SetTextAverageParameter(ShotGroup shotGroup, ShotParameter shotParameter)
        {
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                textAverageParameter.gameObject.SetActive(false);
                return;
            }

            textAverageParameter.gameObject.SetActive(true);
            string valueWithUnits;
            var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(shotGroup, shotParameter,
                CalculationType.Average);

            if (shotGroup.Shots.Count < 1)
            {
                valueWithUnits = LanguageProcessor.GetString(EmptyKey).ToLower();
            }
            else
            {
                var value = dataInfo.DisplayValue();
                var unit = LanguageProcessor.GetString(dataInfo.GetUnit());
                const string sizeTag = "<size=8>";
                const string closeSizeTag = "</size>";
                var sizedUnit = sizeTag + unit + closeSizeTag;
                valueWithUnits = value + " " + sizedUnit;
            }

            textAverageParameter.text = valueWithUnits;
        }

        /// <summary>
        /// Also runs on every color-theme change through Subscribe. The stamp and value get the
        /// table body color, the Avg and Std labels get the secondary body color, and the shot
        /// column is refilled at the end.
        /// </summary>
        private void SetColor()
        {
            textStamp.color = textAverageParameter.color =
                ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableBodyText);
            avgLabel.color = stdLabel.color =
                ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableBodyText2);
            shotColumn.SetValues(ShotGroup);
        }

        /// <summary>
        /// The same flag is passed to the shot column both as its collapsed state and as the
        /// show/hide state of its rows.
        /// </summary>
        public void ShowHideRowNodes(bool isActive)
        {
            shotColumn.SetCollapsed(isActive);
            shotColumn.ShowHideRows(isActive);
        }
        
        /// <summary>
        /// Acts only under the table-column feature flag: the views layout container's
        /// RectTransform and the avg and std grid layouts are handed to TableResizeLogic.
        /// </summary>
        private void SetTableWidth()
        {
            if (FeatureFlagController.UseTableColumnFeatureFlag)
            {
                var canvas = _uiManager.GetElement<DefaultLayoutPage>().
                    GetPageComponent<DefaultLayoutPageComponent>().GetViewsLayoutContainer();

                var rectTransform = canvas.GetComponent<RectTransform>();
                var gridLayoutGroups = new [] {avgRow.GetComponent<GridLayoutGroup>(), stdRow.GetComponent<GridLayoutGroup>()};
                TableResizeLogic tableResizeLogic = new TableResizeLogic(rectTransform, gridLayoutGroups);
                tableResizeLogic.SetTableWidth();
            }
        }

        private void UpdateShotGroup(ShotGroup shotGroup)
        {
            // Edits from the session repository reach every group row; only the row whose group id
            // matches redraws its stamp, and it uses the edited instance rather than ShotGroup.
            if (shotGroup != null && ShotGroup != null && shotGroup.Id == ShotGroup.Id)
            {
                SetTextStamp(shotGroup);
            }
        }

        #endregion MEMBER FUNCTIONS
    }
}

/*
 * Renders one shot as a row of table cells: one instantiated rowItem per parameter the view model
 * supplies, each holding the shot's display value or a dash. Initialize subscribes to
 * normalization toggles, validates the model, attaches view-model and unit-setting handlers, and
 * sizes the grid. Nearly every handler ends in ParameterReset, which rebuilds all cells through
 * SetParameters on the main-thread dispatcher. Row striping comes from two places: SetColors uses
 * the sibling index, while ResetRowColor waits until every shot in the group has a row and then
 * uses this row's position among them. Disabled shots are shown by fading the text alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PathTree.Nodes;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Global;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UnitDisplay;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.PathTree.ViewModel
{
    public class TableShotNodeComponent : NodeComponent
    {
        #region SERIALIZED FIELDS

        /// <summary>
        /// Parent of the instantiated cells; ResetRow destroys all of its children.
        /// </summary>
        [SerializeField] private Transform rowLayout;
        /// <summary>
        /// Prefab for one cell; it must carry a TableItemComponent, which SetParameters reads.
        /// </summary>
        [SerializeField] private GameObject rowItem;

        #endregion SERIALIZED FIELDS

        #region NON SERIALIZED FIELDS

        /// <summary>
        /// Null if Initialize received a view model of another type.
        /// </summary>
        private TableShotNodeViewModel tableShotNodeViewModel;

        #endregion NON SERIALIZED FIELDS
        
        #region INJECTS
        
        private IUiManager _uiManager;
        private INormalizationSessionDataSource _normalizationSessionDataSource;

        [Inject]
        void Constructor(IUiManager uiManager, INormalizationSessionDataSource normalizationSessionDataSource)
        {
            _uiManager = uiManager;
            _normalizationSessionDataSource = normalizationSessionDataSource;
        }
        
        #endregion INJECTS

        #region NODECOMPONENT OVERRIDES

        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);
            
            // Normalization toggles rebuild the cells. AddTo(this) disposes this subscription when
            // the GameObject is destroyed, not at Terminate.
            _normalizationSessionDataSource.OnNormalizationModeToggleObservable
                .Subscribe(HandleNormalizationUpdate).AddTo(this);

            tableShotNodeViewModel = viewModel as TableShotNodeViewModel;
            
            if (modelObject is null)
            {
                throw new ArgumentNullException($"{nameof(modelObject)} was null on {nameof(Initialize)}");
            }

            // The view model's Shot must be set; a missing shot is reported as
            // InvalidCastException.
            if (tableShotNodeViewModel.Shot is null)
            {
                throw new InvalidCastException(
                    $"{nameof(modelObject)} could not be cast to {nameof(PerformanceShot)}");
            }

            Subscribe();
            
            SetTableWidth();
        }

        public override void Terminate()
        {
            base.Terminate();
            Unsubscribe();
        }

        /// <summary>
        /// Unity calls this on each activation, so a reactivated row restripes by its current
        /// sibling index.
        /// </summary>
        private void OnEnable()
        {
            SetColors();
        }

        #endregion NODECOMPONENT OVERRIDES

        #region DATA SUBSCRIPTION METHODS

        private void Subscribe()
        {
            tableShotNodeViewModel.OnEnable += HandleOnEnable;
            tableShotNodeViewModel.OnSetTableParameters += HandleOnSetTableParameters;
            tableShotNodeViewModel.OnShotUpdated += HandleShotUpdated;
            tableShotNodeViewModel.OnShotDeleted += HandleShotDeleted;

            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += HandlePolarityChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange += HandleSpinDisplayChange;
            var controller = ServiceLocator.Instance.ColorChangeController;
            controller.OnChangeColorTheme += SetColors;
        }

        private void Unsubscribe()
        {
            tableShotNodeViewModel.OnEnable -= HandleOnEnable;
            tableShotNodeViewModel.OnSetTableParameters -= HandleOnSetTableParameters;
            tableShotNodeViewModel.OnShotUpdated -= HandleShotUpdated;
            tableShotNodeViewModel.OnShotDeleted -= HandleShotDeleted;

            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= HandlePolarityChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleSpinDisplayChange;
            var controller = ServiceLocator.Instance.ColorChangeController;
            controller.OnChangeColorTheme -= SetColors;
        }

        #endregion DATA SUBSCRIPTION METHODS

        #region VIEW ITEMS HOLDERS

        /// <summary>
        /// Cells created by the last SetParameters call; the list is cleared together with the row
        /// layout's children.
        /// </summary>
        private List<GameObject> rowItems = new List<GameObject>();

        #endregion VIEW ITEMS HOLDERS

        /// <summary>
        /// Stripes by pairs of siblings using (index / 2) % 2: siblings 0 and 1 give 0 (even
        /// background), 2 and 3 give 1 (odd), and 4 and 5 give 0 again. Does nothing before
        /// Initialize has set the view model.
        /// </summary>
        private void SetColors()
        {
            if (tableShotNodeViewModel != null)
            {
                var indexOfParent = transform.GetSiblingIndex();
                var isEven = (indexOfParent / 2) % 2;
                SetRowColor(isEven);
            }
        }

        #region VIEW MODEL HANDLERS

        /// <summary>
        /// The flag becomes the text alpha through SetEnabled.
        /// </summary>
        private void HandleOnEnable(object sender, bool select)
        {
            SetEnabled(select);
        }

        /// <summary>
        /// Rebuilds the cells for the new column list.
        /// </summary>
        private void HandleOnSetTableParameters(object sender, List<ShotParameter> parameters)
        {
            SetParameters(tableShotNodeViewModel.Shot, parameters);
        }

        #endregion VIEW MODEL HANDLERS

        #region DATA HANDLERS

        private void HandleUnitSystemChange(UnitSystem system)
        {
            ParameterReset();
        }

        private void HandlePolarityChange(Polarity polar)
        {
            ParameterReset();
        }

        private void HandleSpinDisplayChange(SpinDisplay spin)
        {
            ParameterReset();
        }

        private void HandleShotUpdated(object sender, EventArgs args)
        {
            ParameterReset();
        }
        
        private void HandleNormalizationUpdate(bool isOn) 
        {
            ParameterReset();
        }

        /// <summary>
        /// Only rows belonging to the affected group restripe, and only while active and enabled,
        /// because Unity cannot start a coroutine on an inactive object. Any pending restripe is
        /// stopped first, so only one waits at a time.
        /// </summary>
        private void HandleShotDeleted(object sender, ShotGroup group)
        {
            if (tableShotNodeViewModel.Shot.ShotGroup != group || !isActiveAndEnabled)
            {
                return;
            }

            StopAllCoroutines();
            StartCoroutine(ResetRowColor(group));
        }

        #endregion DATA HANDLERS

        #region MEMBER FUNCTIONS

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the old cells still count as children
        /// of rowLayout until then.
        /// </summary>
        private void ResetRow()
        {
            rowItems.Clear();

            for (var i = 0; i < rowLayout.childCount; i++)
            {
                Destroy(rowLayout.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the cells with the current shot and column list; does nothing before
        /// Initialize.
        /// </summary>
        private void ParameterReset()
        {
            if (tableShotNodeViewModel != null)
                SetParameters(tableShotNodeViewModel.Shot, tableShotNodeViewModel.TableParameters);
        }

        /// <summary>
        /// The body runs later as an action on UnityMainThreadDispatcher, so the cells change after
        /// this call returns, not during it. A null shot or a null data dictionary leaves the old
        /// cells in place. Each parameter gets a new cell: group-level parameters show "-", and the
        /// rest show their display value. Sibling-index striping is reapplied after each cell, then
        /// the alpha follows shot.Enabled and ResetRowColor restarts for the shot's group.
        /// </summary>
        private void SetParameters(PerformanceShot shot, List<ShotParameter> parameters)
        {
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                if (shot == null)
                    return;

                Dictionary<ShotParameter, DataInfo> shotDictionaryCopy =
                    ServiceLocator.Instance.ViewDataFactory.GetAllDataInfoFromShot(shot);
                if (shotDictionaryCopy == null)
                    return;

                ResetRow();

                for (var i = 0; i < parameters.Count; i++)
                {
                    var newRow = Instantiate(rowItem, rowLayout);
                    rowItems.Add(newRow);

                    var param = parameters[i];
                    string paramValue;

                    // The dictionary indexer needs an entry for every listed parameter.
                    if (shotDictionaryCopy[param].IsGroupParameter())
                    {
                        paramValue = "-";
                    }
                    else
                    {
                        paramValue = shotDictionaryCopy[param].DisplayValue().ToString();
                    }

                    var tableItem = newRow.GetComponent<TableItemComponent>();
                    tableItem.GetText().text = paramValue;
                    tableItem.Parameter = param;
                    SetColors();
                }

                SetEnabled(shot.Enabled);

                StopAllCoroutines();
                StartCoroutine(ResetRowColor(shot.ShotGroup));
            });
        }

        private void SetAllTextAlpha(float alpha)
        {
            var textObjects = rowLayout.GetComponentsInChildren<TMP_Text>();

            foreach (var tmp in textObjects)
            {
                // The Unity bool check skips text components that have already been destroyed.
                if (tmp)
                {
                    tmp.alpha = alpha;
                }
            }
        }

        /// <summary>
        /// 0 gives every cell in this row the even background; any other value gives the odd one.
        /// </summary>
        private void SetRowColor(int index)
        {
            var tableItems = rowLayout.GetComponentsInChildren<TableItemComponent>();
            foreach (var t in tableItems)
            {
                if (index == 0)
                    t.SetEvenRowBackground();
                else
                    t.SetOddRowBackground();
            }
        }

        // this function makes sure all the shots are instantiated before it set the row color
        private IEnumerator ResetRowColor(ShotGroup group)
        {
            // Polls each frame until the parent holds one row per shot in the group, so the index
            // found below reflects the full list. If the counts never match, the coroutine keeps
            // waiting until it is stopped.
            yield return new WaitUntil(() =>
                (transform.parent.GetComponentsInChildren<TableShotNodeComponent>()).Length == group.Shots.Count);
            var tableShotNodeComponents = transform.parent.GetComponentsInChildren<TableShotNodeComponent>();

            // Finds this row's position among its sibling rows and stripes by parity: position 3
            // gives the odd background and position 4 the even one.
            for (var i = 0; i < tableShotNodeComponents.Length; i++)
            {
                if (this != tableShotNodeComponents[i]) continue;
                SetRowColor(i % 2);
                break;
            }
        }

        private void SetEnabled(bool enabled)
        {
            // The argument decides the alpha: 1 when enabled, 0.25 when disabled.
            var isEnable = enabled;
            SetAllTextAlpha(isEnable ? 1.0f : 0.25f);
        }

        /// <summary>
        /// Acts only under the table-column feature flag: the views container's RectTransform and
        /// this row's own grid layout are handed to TableResizeLogic.
        /// </summary>
        private void SetTableWidth()
        {
            if (FeatureFlagController.UseTableColumnFeatureFlag)
            {
                var canvas = _uiManager.GetElement<DefaultLayoutPage>().
                    GetPageComponent<DefaultLayoutPageComponent>().GetViewsLayoutContainer();

                var rectTransform = canvas.GetComponent<RectTransform>();
                var gridLayoutGroups = new []
                    {GetComponent<GridLayoutGroup>()};
                TableResizeLogic tableResizeLogic = new TableResizeLogic(rectTransform, gridLayoutGroups);
                tableResizeLogic.SetTableWidth();
            }
        }

        #endregion MEMBER FUNCTIONS
    }
}

/*
 * Shows the session header row of the table: the session name, creation date and shot count,
 * painted in the layout page's background and header colors. Initialize casts the view model,
 * fills the text and colors, then subscribes to the session-updated event and to language,
 * unit-system, spin and polarity notifications, each of which rebuilds the text. Terminate
 * detaches the same handlers. Colors are applied once, during Initialize, because no theme event
 * is subscribed here.
 */
using System;
using DataSystem;
using Zenlanix.ColorChangeSystem;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.PathTree.ViewModel
{
    public class TableSessionNodeComponent : NodeComponent
    {
        #region SERIALIZED FIELDS

        [SerializeField] private Image background;
        [SerializeField] private Image border;
        [SerializeField] private TMPro.TMP_Text textSessionName;
        [SerializeField] private TMPro.TMP_Text textSessionDate;
        [SerializeField] private TMPro.TMP_Text textShots;

        #endregion
        
        #region NON SERIALIZED FIELDS

        private TableSessionNodeViewModel tableSessionNodeViewModel;
        /// <summary>
        /// Null when modelObject is not a PerformanceSession; SetAllText reads the session through
        /// this property.
        /// </summary>
        private PerformanceSession Session => modelObject as PerformanceSession;

        #endregion NON SERIALIZED FIELDS

        #region INJECTS
        
        private DataSystemFacade _dataSystemFacade;
        
        [Inject]
        void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        #endregion INJECTS
        
        #region NODECOMPONENT OVERRIDES

        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);

            tableSessionNodeViewModel = viewModel as TableSessionNodeViewModel;

            // A view model of another type yields null here and is reported as
            // ArgumentNullException.
            if (tableSessionNodeViewModel is null)
            {
                throw new ArgumentNullException(
                    $"{nameof(tableSessionNodeViewModel)} was null on {nameof(Initialize)}");
            }

            // Text and colors are set before subscribing, so the row is complete before any
            // notification refreshes it.
            SetAllText();

            SetColors();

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
            // A session update only redraws text; it goes to the handler named for shot updates.
            tableSessionNodeViewModel.OnSessionUpdated += HandleOnShotUpdated;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange += HandleOnSpinDisplayChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += HandleOnPolarityChange;
            _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveManagerChange;
        }

        /// <summary>
        /// Must detach every handler that Subscribe attached, or the settings objects would keep
        /// calling this component after Terminate.
        /// </summary>
        private void Unsubscribe()
        {
            tableSessionNodeViewModel.OnSessionUpdated -= HandleOnShotUpdated;
            
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleOnSpinDisplayChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= HandleOnPolarityChange;
            _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveManagerChange;
        }

        #endregion DATA SUBSCRIPTION METHODS

        private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
        {
        }

        #region DATA HANDLERS

        private void HandleLanguageChange(string language)
        {
            SetAllText();
        }

        private void HandleOnSetShotParameter(object sender, ShotParameter shotParameter)
        {
        }

        private void HandleOnShotUpdated(object sender, EventArgs e)
        {
            SetAllText();
        }

        private void HandleOnUnitSystemChange(UnitSystem system)
        {
            SetAllText();
        }

        private void HandleOnSpinDisplayChange(SpinDisplay spin)
        {
            SetAllText();
        }

        private void HandleOnPolarityChange(Polarity polarity)
        {
            SetAllText();
        }

        #endregion DATA HANDLERS

        #region MEMBER FUNCTIONS

        /// <summary>
        /// Background and border share the dark background color, and the name and date share the
        /// header text color; textShots keeps its existing color.
        /// </summary>
        private void SetColors()
        {
            background.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes
                .backgroundDark);
            
            border.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes
                .backgroundDark);
            
            textSessionName.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes
                .headerText);

            textSessionDate.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes
                .headerText);
        }

        private void SetAllText()
        {
            SetSessionName(Session);
        }

        /// <summary>
        /// Created holds a tick count as text, so long.Parse turns it into a DateTime, and a
        /// non-numeric value throws FormatException. The date is formatted with
        /// DateTimeHelper.DATE_FORMAT_MONT_D_YYYY, and the shot count is shown as a plain number.
        /// </summary>
        private void SetSessionName(PerformanceSession session)
        {
            var sessionName = session.Name.ToString();
            var date = new DateTime(long.Parse(session.Created));
            var shotCount = session.Shots.Count.ToString();

            textSessionName.text = sessionName;
            textSessionDate.text = date.ToString(DateTimeHelper.DATE_FORMAT_MONT_D_YYYY);
            textShots.text = shotCount;
        }

        #endregion
    }
}

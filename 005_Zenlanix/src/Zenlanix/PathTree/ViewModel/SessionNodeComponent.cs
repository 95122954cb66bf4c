/*
 * Shows a performance session as a tree row: its name, its creation date, its shot count and one
 * of three backgrounds chosen by that count. Initialize casts the view model, renders once, then
 * subscribes to view-model events, language and unit-display settings and the active-manager
 * notification. It ends by applying the expansion state held by the shot-tree resize event. Nearly
 * every handler re-renders through SetAllText, whose output depends on the stored expanded flag.
 * Terminate removes exactly the subscriptions Initialize added.
 */
using System;
using System.Linq;
using DataSystem;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using Zenject;
using Zenlanix.EventSystem;

namespace Zenlanix.PathTree.ViewModel
{
    public class SessionNodeComponent : NodeComponent
    {
        [SerializeField]
        private TMP_Text textSessionName;

        [SerializeField]
        private TMP_Text textSessionDate;

        [SerializeField]
        private TMP_Text textShots;

        [SerializeField]
        private GameObject shotsTextsParent;

        [SerializeField]
        private GameObject[] shotsBackground;

        private SessionNodeViewModel sessionNodeViewModel;

        /// <summary>
        /// Starts true, so the first SetAllText call in Initialize renders the full format before
        /// the real expansion state is applied.
        /// </summary>
        private bool expanded = true;

        /// <summary>
        /// Both bounds are compared against shot counts: fewer than 10 shots selects background 0,
        /// 10 to 99 selects background 1, and 100 or more selects background 2.
        /// </summary>
        private const int SessionCountLowerBound = 10;
        private const int SessionCountUpperBound = 100;

        private DataSystemFacade _dataSystemFacade;
        
        /// <summary>
        /// The as-cast yields null when modelObject is not a PerformanceSession; SetSessionName
        /// reads it without a check, so the model object must be a session.
        /// </summary>
        private PerformanceSession Session => modelObject as PerformanceSession;

        /// <summary>
        /// Zenject calls this with the bound DataSystemFacade, and it has to run before Initialize,
        /// which subscribes to the facade's ActiveManager.
        /// </summary>
        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);

            sessionNodeViewModel = viewModel as SessionNodeViewModel;

            if (sessionNodeViewModel == null)
                throw new ArgumentNullException($"sessionNodeViewModel was null on Initialize");
            
            SetAllText();

            sessionNodeViewModel.OnSetShotParameter += HandleOnSetShotParameter;
            sessionNodeViewModel.OnSessionUpdated += HandleOnShotUpdated;
            sessionNodeViewModel.OnShotTreeExpansion += HandleOnShotTreeExpansion;
            sessionNodeViewModel.OnSelectForComparison += HandleOnComparison;
            
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange += HandleOnSpinDisplayChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += HandleOnPolarityChange;
            
            _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveManagerChange;
            
            // Reads Expanded from the OnShotTreeResizeEvent held by EventManager, so a new row
            // matches the tree's current width instead of the default; the call also re-renders
            // the text.
            HandleOnShotTreeExpansion(this, EventSystem.EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded);
        }
        
        public override void Terminate()
        {
            base.Terminate();

            sessionNodeViewModel.OnSetShotParameter -= HandleOnSetShotParameter;
            sessionNodeViewModel.OnSessionUpdated -= HandleOnShotUpdated;
            sessionNodeViewModel.OnShotTreeExpansion -= HandleOnShotTreeExpansion;
            sessionNodeViewModel.OnSelectForComparison -= HandleOnComparison;
            
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleOnSpinDisplayChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= HandleOnPolarityChange;
            
            _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveManagerChange;
        }

        private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
        {
            
        }
        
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

        /// <summary>
        /// The comparison flag is ignored; the stored expansion state is reapplied, which
        /// re-renders every text.
        /// </summary>
        private void HandleOnComparison(object sender, bool comparison)
        {
            HandleOnShotTreeExpansion(sender, expanded);
        }

        private void HandleOnShotTreeExpansion(object sender, bool isExpanded)
        {
            this.expanded = isExpanded;

            // Only the name and the shots group are toggled; the date text stays visible in both
            // states.
            if (isExpanded == true)
            {
                textSessionName.gameObject.SetActive(true);
                shotsTextsParent.gameObject.SetActive(true);
            }
            else
            {
                shotsTextsParent.SetActive(false);
                textSessionName.gameObject.SetActive(false);
            }
            SetAllText();

        }

        private void SetAllText()
        {
            SetSessionName(Session);
           
        }

        private void SetSessionName(PerformanceSession session)
        {
            string sessionName;
            string sessionDate;
            string sessionShots;
            if (expanded)
            {
                sessionName = session.Name.ToString();
                // DateTime.Parse uses the current culture and throws FormatException if Created
                // cannot be parsed; the expanded format spells out the month name and the
                // four-digit year.
                sessionDate = DateTime.Parse(session.Created).ToString("MMMM d, yyyy");
                sessionShots = session.Shots.Count.ToString();
            }
            else
            {
                // The collapsed name keeps only its uppercase letters, so "Driving Range Test"
                // becomes "DRT", and the date shrinks to a two-digit month and day.
                sessionName = string.Concat(session.Name.Where(c => char.IsUpper(c)));
                sessionDate = DateTime.Parse(session.Created).ToString("MM-dd");
                sessionShots = session.Shots.Count.ToString();
            }

            textSessionName.text = sessionName;
            textSessionDate.text = sessionDate;
            textShots.text = sessionShots;

            // Every background is switched off first so that exactly one stays on after a
            // re-render; the array needs at least three entries, and a session with 42 shots
            // lights index 1.
            foreach (var shotBack in shotsBackground)
            {
                shotBack.SetActive(false);
            }

            if (session.Shots.Count < SessionCountLowerBound)
            {
                shotsBackground[0].SetActive(true);
            }

            if (session.Shots.Count >= SessionCountLowerBound && session.Shots.Count < SessionCountUpperBound)
            {
                shotsBackground[1].SetActive(true);
            }

            if (session.Shots.Count >= SessionCountUpperBound)
            {
                shotsBackground[2].SetActive(true);
            }
        }
    }
}

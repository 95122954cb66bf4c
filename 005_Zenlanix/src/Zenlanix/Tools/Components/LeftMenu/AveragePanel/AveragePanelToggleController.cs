/*
 * Drives one toggle button in the average panel, labelled with a shot parameter's localised name
 * and unit. A click reports an analytics event and publishes this controller on its own stream;
 * selection state does not change directly on click but when the shared selected-button stream
 * passed to the constructor emits. Each toggle compares the emitted button with itself, so only
 * one of them carries the selected style at a time. Setting ShotParameter rebuilds the label and
 * refreshes the style.
 */
using System;
using SegmentAnalytics;
using UniRx;
using UnityEngine.UIElements;

namespace Zenlanix.Tools.Components.LeftMenu.AveragePanel
{
    public class AveragePanelToggleController : UITKComponentBase
    {
        private const string STYLE_SELECTED = "avgButtonSelected";
        /// <summary>
        /// Rich-text template; the unit is drawn at 70% size on a second line, e.g.
        /// "TITLE&lt;br&gt;&lt;size=70%&gt;UNIT&lt;/size&gt;".
        /// </summary>
        private const string LABEL_TEMPLATE = "{title}<br><size=70%>{unit}</size>";
        
        [QuickEye.UIToolkit.Q("Button")]
        private Button _button;
        
        [QuickEye.UIToolkit.Q("Label")]
        private AspectRatioPanel _label;

        private Subject<AveragePanelToggleController> _onButtonSelectedSubject = new Subject<AveragePanelToggleController>();

        public IObservable<AveragePanelToggleController> OnButtonSelectedObservable => _onButtonSelectedSubject.AsObservable();

        private AnalyticsCoordinator _analyticsCoordinator;

        private Zenlanix.UnitDisplay.ShotParameter _shotParameter;
        
        public bool IsSelected
        {
            get => _isSelected;
            private set => _isSelected = value;
        }

        public Zenlanix.UnitDisplay.ShotParameter ShotParameter
        {
            get => _shotParameter;
            set
            {
                _shotParameter = value;
                var info = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(value);
                // The name is uppercased before lookup and the translated text is uppercased again
                // for display.
                var title = LanguageProcessor.GetString(info.Name.ToUpper()).ToUpper();
                var unit = LanguageProcessor.GetString(info.Unit).ToUpper();
                
                
                var newLabel = LABEL_TEMPLATE.Replace("{title}", title);
                newLabel = newLabel.Replace("{unit}", unit);
                _label.Text = newLabel;
                UpdateView();
            }
        }

        private bool _isSelected;
        private IObservable<AveragePanelToggleController> _selectedButtonChangeObservable;
        
        public AveragePanelToggleController(VisualElement root, IObservable<AveragePanelToggleController> selectedButtonChangeObservable, AnalyticsCoordinator analyticsCoordinator, bool isSelected = false) : base(root)
        {
            // In the signature-fit workflow state the constructor returns here, so no click or
            // selection subscriptions are made and the initial selection flag is not applied.
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>())
            {
                return;
            }
            IsSelected = isSelected;
            _selectedButtonChangeObservable = selectedButtonChangeObservable;
            _analyticsCoordinator = analyticsCoordinator;
            // Clicks go to OnButtonSelected, which only publishes; selection is then set through
            // the shared stream below.
            _button.OnClickAsObservable(true).Subscribe(_ =>
            {
                OnButtonSelected();
            }).AddTo(bec);
            _selectedButtonChangeObservable.Subscribe(button =>
            {
                OnSelectedButtonChange(button);
            }).AddTo(bec);
            UpdateView();
        }

        protected void OnSelectedButtonChange(AveragePanelToggleController button)
        {
            // A null emission clears the selection on every toggle; otherwise only the toggle that
            // was emitted becomes selected.
            IsSelected = button != null && button == this;
            UpdateView();
        }

        public void UpdateView()
        {
            // Adds or removes the selected style class so it matches IsSelected.
            _button.EnableInClassList(STYLE_SELECTED, IsSelected);
        }

        protected void OnButtonSelected()
        {
            // Inserts an underscore before each capital letter except the first, so a value named
            // BallSpeed becomes Ball_Speed and then BALL_SPEED after uppercasing.
            var name = System.Text.RegularExpressions.Regex.Replace(ShotParameter.ToString(), "(?<!^)([A-Z])", "_$1");
            _analyticsCoordinator
                .TrackAnalytics(
                    AnalyticsCoordinator.TrackingMethod.Track,
                    "Average Changed - Pro", 
                    new AnalyticsTrackAverageChangedData()
                    {
                        avg_parameter = name.ToUpper()
                            
                    });
            // Published after tracking; listeners then decide which toggle becomes selected.
            _onButtonSelectedSubject.OnNext(this);
        }
    }
}

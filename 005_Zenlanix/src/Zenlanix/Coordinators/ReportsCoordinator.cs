/*
 * Starts report generation on request. It checks that the session has shots, opens the reports
 * page through UiManager and fires the report events, then after five frames pushes the session's
 * shot groups to OnGenerateReportObservable. Report pages signal progress back through
 * OnReportStarted and OnReportComplete, which feed OnReportStateObservable. UiManager arrives
 * later through InjectionCoordinator, so RunReport depends on that injection having happened.
 */
using System;
using Zenlanix.Base;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Zenlanix.Coordinators
{
    public class ReportsCoordinator : CoordinatorBase
    {
        /// <summary>
        /// Holds the most recently constructed instance.
        /// </summary>
        public static ReportsCoordinator Instance;
        public IObservable<bool> OnReportStateObservable => _onReportStateSubject.AsObservable();
        public IObservable<ShotGroupDataModel.ShotGroupsForComparison> OnGenerateReportObservable => _onGenerateReportSubject.AsObservable();

        /// <summary>
        /// Read at the moment of use, so each report gets the shot groups as they stand five frames
        /// after the request.
        /// </summary>
        public ShotGroupDataModel.ShotGroupsForComparison GetShotGroupsForComparison => _sessionDataSource.ShotGroupsForComparison;

        private Subject<bool> _onReportStateSubject = new Subject<bool>();
        private Subject<ShotGroupDataModel.ShotGroupsForComparison> _onGenerateReportSubject = new Subject<ShotGroupDataModel.ShotGroupsForComparison>();
        private readonly IGenericSessionDataSource _sessionDataSource;
        private UiManager _uiManager;

        /// <summary>
        /// The English warning text also serves as the lookup key for LanguageProcessor.
        /// </summary>
        private const string MessageKey = "Warning: There are no shots selected for the report.";
        private const string OkKey = "OK";

        public ReportsCoordinator(IGenericSessionDataSource sessionDataSource, InjectionCoordinator injectionCoordinator)
        {
            Instance = this;
            _sessionDataSource = sessionDataSource;

            // UiManager is delivered through the Injection callback rather than through the
            // constructor.
            injectionCoordinator.Inject<UiManager>(Injection);
        }

        private void Injection(UiManager uiManager)
        {
            _uiManager = uiManager;
        }

       public void RunReport(bool isRefresh = false)
        {
            this.LogInc();

            if (!CanRunReport())
            {
                ShowNoShotsDialog();
                return;
            }

            // A refresh skips closing the menu and reopening the page, and only regenerates the
            // report.
            if (!isRefresh)
            {
                EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
                EventManager.Instance.Invoke<OnOpenReportsEvent>();
                _uiManager.OnShowComponentView("ReportsPage");
            }

            // TimerFrame(5) delays generation by five frames, so the generate event and data
            // follow the page-opening calls above.
            Observable.TimerFrame(5).Subscribe((_) =>
            {
                this.LogInc();
                EventManager.Instance.Invoke<OnGenerateReportsEvent>();
                _onGenerateReportSubject.OnNext(GetShotGroupsForComparison);
            });
        }

        /// <summary>
        /// Unlike RunReport, this has no shot-count check and does not show the page through
        /// UiManager.
        /// </summary>
        public void RunSfeReport()
        {
            this.LogInc();
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
            EventManager.Instance.Invoke<OnOpenReportsEvent>();

            Observable.TimerFrame(5).Subscribe((_) =>
            {
                this.LogInc();
                EventManager.Instance.Invoke<OnGenerateReportsEvent>();
                _onGenerateReportSubject.OnNext(GetShotGroupsForComparison);
            });
        }

        public int GetShotCount => _sessionDataSource.GetShotCount();

        public void OnReportStarted()
        {
            _onReportStateSubject.OnNext(true);
        }

        public void OnReportComplete()
        {
            _onReportStateSubject.OnNext(false);
        }

        private bool CanRunReport()
        {
            // With zero shots the report is blocked and the warning dialog is shown instead.
            return GetShotCount > 0;
        }

        private void ShowNoShotsDialog()
        {
            var content = _uiManager.CreatePage<InformationPopup>();

            content.SetActive(true, new ErrorMessageUiData()
            {
                Message = LanguageProcessor.GetString(MessageKey),
                Callback = () =>
                {
                    // Pressing the popup's button destroys the popup page.
                    _uiManager.DestroyPage<InformationPopup>();
                }
            });


            // The reports popup panel is hidden as soon as the warning opens.
            _uiManager.OnHideComponentView("ReportsPopupPanel");
        }
    }
}

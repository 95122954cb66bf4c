/*
 * Wires the email popup: the constructor subscribes to the controller's four button streams and
 * gives the controller the data aggregator as its data source. Each click is re-published as a
 * Unit on a matching private subject. The subscriptions are held in one composite disposable owned
 * by this coordinator.
 */
using System;
using UniRx;

namespace Zenlanix.Reports.Components.EmailPopup
{
    public class EmailPopupCoordinator:PrefabCoordinatorBase
    {
        EmailPopupController _viewController;
        EmailPopupDataAggregator _dataAggregator;
        
        readonly Subject<Unit> _onSupportSubject = new Subject<Unit>();
        readonly Subject<Unit> _onSendEmailSubject = new Subject<Unit>();
        readonly Subject<Unit> _onCancelSubject = new Subject<Unit>();
        readonly Subject<Unit> _onCloseSubject = new Subject<Unit>();

        readonly CompositeDisposable _disposables = new CompositeDisposable();

        public EmailPopupCoordinator(CanvasSortingOrderController sortingOrderController,EmailPopupController viewController,EmailPopupDataAggregator dataAggregator):base(sortingOrderController,viewController)
        {
            _viewController = viewController;
            _dataAggregator = dataAggregator;
            _viewController.OnSupportObservable.Subscribe(_ => OnSupportSelected()).AddTo(_disposables);
            _viewController.OnSendEmailObservable.Subscribe(_ => OnSendEmailSelected()).AddTo(_disposables);
            _viewController.OnCancelObservable.Subscribe(_ => OnCancelSelected()).AddTo(_disposables);
            _viewController.OnCloseObservable.Subscribe(_ => OnCloseSelected()).AddTo(_disposables);
            // Show reads emails from this aggregator on every opening, so it has to be in place
            // before the popup is shown.
            _viewController.Setup(_dataAggregator);
        }

        void OnSupportSelected()
        {
            _onSupportSubject.OnNext(Unit.Default);
        }

        void OnSendEmailSelected()
        {
            _onSendEmailSubject.OnNext(Unit.Default);
        }

        void OnCancelSelected()
        {
            _onCancelSubject.OnNext(Unit.Default);
        }
        void OnCloseSelected()
        {
            _onCloseSubject.OnNext(Unit.Default);
        }
    }
}

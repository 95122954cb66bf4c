/*
 * Shows a confirmation popup through PrefabLoader and exposes the user's choice as an observable
 * bool. Show is cold: each subscription builds a new DialogPopupModel, loads the popup, emits the
 * chosen button once, then completes and unloads the popup. _model and _disposable track only the
 * latest dialog. ShowModal keeps at most one modal open until HideModal clears it.
 */
using System;
using Zenlanix.Base;
using Zenlanix.Components.Popups;
using UniRx;

namespace Zenlanix.Coordinators
{
    public class DialogCoordinator : CoordinatorBase
    {
        private DialogPopupModel _model;
        private PrefabLoader _prefabLoader;

        /// <summary>
        /// Assigning a new value to a SerialDisposable disposes the previous one, so only one popup
        /// subscription is live at a time.
        /// </summary>
        private SerialDisposable _disposable = new SerialDisposable();

        /// <summary>
        /// Non-null while a modal is showing; only HideModal clears it, not a button press in the
        /// modal.
        /// </summary>
        private SerialDisposable _modalDisposable = new SerialDisposable();

        protected DialogCoordinator(PrefabLoader prefabLoader)
        {
            _prefabLoader = prefabLoader;
        }

        public void ShowModal(string title, string message)
        {
            if (_modalDisposable.Disposable != null)
            {
                return;
            }

            // Modals get empty button labels; DelayFrame(1) holds back the result by one frame.
            _modalDisposable.Disposable = Show(title, message, "", "", true).DelayFrame(1).Subscribe();
        }

        public IObservable<bool> Show(string title, string message, string cancelLabel, string submitLabel, bool isModal = false)
        {
            return Observable.Create<bool>(
                    observer =>
                    {
                        _model = new DialogPopupModel
                        {
                            Title = title,
                            Message = message,
                            IsModal = isModal,
                            CancelLabel = cancelLabel,
                            SubmitLabel = submitLabel
                        };

                        _disposable.Disposable = _prefabLoader.LoadPopupAsObservable<ConfirmationPopupCoordinator>(_model)
                        .SelectMany(coordinator => coordinator.OnButtonSelectedObservable)
                        .Subscribe(isConfirmed =>
                        {
                            observer.OnNext(isConfirmed);
                            observer.OnCompleted();
                            _disposable.Disposable = null;

                            _prefabLoader.UnloadUnstackedPopup(_model.Prefab);
                        });
                        return Disposable.Empty;
                    });
        }

        public void HideModal()
        {
            _disposable.Disposable = null;
            _modalDisposable.Disposable = null;
            // Reads _model.Prefab, so Show or ShowModal must have run at least once before this is
            // called.
            _prefabLoader.UnloadUnstackedPopup(_model.Prefab);
        }
    }
}

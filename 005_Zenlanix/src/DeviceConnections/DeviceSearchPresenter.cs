/*
 * Mediates between the search model and its view. OnStart and the refresh button run the same
 * fetch-then-display cycle. A device click shows a connecting status, checks that the slot is
 * free, then connects and reports success or failure. Both async methods are async void, so
 * callers cannot await them and each method catches its own exceptions and passes them to the
 * error handler.
 */
using PRIBEVIO;
using Zenlanix.SDK.SDKDataModel;
using System;
using Zenlanix.Base;

namespace DeviceConnections
{
    internal class DeviceSearchPresenter
    {
        private readonly IDeviceSearchModel _model;

        private readonly IDeviceSearchView _view;
        private readonly IInternalErrorHandler _errorHandler;

        public DeviceSearchPresenter(IDeviceSearchModel model, IDeviceSearchView view, IInternalErrorHandler errorHandler)
        {
            _model = model;
            _view = view;
            _errorHandler = errorHandler;
        }

        public void OnStart()
        {
            // Not awaited: each call starts an independent fetch, so a refresh press during a
            // pending fetch runs a second one.
            RefreshAsync();
        }

        public void OnRefreshButtonPressed()
        {
            RefreshAsync();
        }

        public async void OnConnectToDeviceAsync(DeviceItem device)
        {
            // Shown before the slot check; cleared again when the slot is not free.
            _view.ShowConnecting();

            try
            {
                // Checked before connecting; a busy slot skips the connector call entirely.
                if (_model.SlotAvailableToConnect())
                {
                    if (await _model.ConnectToDeviceAsync(device))
                    {
                        await _view?.ShowConnectedAsync();
                    }
                    else
                    {
                        // A connector result of false lands here; exceptions take the catch path
                        // instead.
                        _view?.ShowFailed();
                    }
                }
                else
                {
                    Zenlanix.Tools.Logger.Log("p - OnConnectToDevice Slot not available");
                    _view?.StopShowingConnecting();
                }
            }
            catch (Exception e)
            {
                // The three "already" exceptions also clear the connecting status. Any other
                // exception is only passed to the handler and leaves the view's connecting text in
                // place.
                switch (e)
                {
                    case DeviceSearchExceptions.AlreadyConnected ex:
                        _errorHandler.OnException(ex);
                        _view?.StopShowingConnecting();
                        break;
                    case DeviceSearchExceptions.AlreadyConnecting ex:
                        _errorHandler.OnException(ex);
                        _view?.StopShowingConnecting();
                        break;
                    case DeviceSearchExceptions.AlreadyDisconnecting ex:
                        _errorHandler.OnException(ex);
                        _view?.StopShowingConnecting();
                        break;
                    default:
                        _errorHandler.OnException(e);
                        break;
                }
            }
        }

        /// <summary>
        /// async void: a fetch failure, e.g. an unsupported connection type, goes to the handler
        /// and the refreshing indicator is still hidden.
        /// </summary>
        private async void RefreshAsync()
        {
            // Called without the null-conditional used on the later view calls.
            _view.ShowRefreshing();
            try
            {
                var devices = await _model.FetchDevicesAsync();

                _view?.DisplayItems(devices);
            }
            catch (Exception e)
            {
                _errorHandler.OnException(e);
            }

            _view?.HideRefreshing();
        }
    }
}

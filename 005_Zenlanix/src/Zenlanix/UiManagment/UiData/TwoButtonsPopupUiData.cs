/*
 * IUiData payload for a two-button prompt: title, message, label text for each button and a
 * separate callback for confirm and cancel.
 */
using System;

namespace Zenlanix.UiManagment.UiData
{
    public class TwoButtonsPopupUiData : IUiData
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string ConfirmButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public Action ConfirmCallback { get; set; }
        public Action CancelCallback { get; set; }
    }
}

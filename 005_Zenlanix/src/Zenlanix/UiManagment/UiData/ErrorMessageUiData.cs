/*
 * IUiData payload with title, message text and a callback for an error page.
 */
using System;

namespace Zenlanix.UiManagment.UiData
{
    public class ErrorMessageUiData : IUiData
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public Action Callback { get; set; }
    }
}

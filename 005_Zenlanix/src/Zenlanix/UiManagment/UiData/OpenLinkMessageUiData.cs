/*
 * IUiData payload with title, message, button text, URL string and a callback for a page that
 * offers a link.
 */
using System;

namespace Zenlanix.UiManagment.UiData
{
    public class OpenLinkMessageUiData : IUiData
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string ButtonMessage { get; set; }
        public string URL { get; set; }
        public Action Callback { get; set; }
    }
}

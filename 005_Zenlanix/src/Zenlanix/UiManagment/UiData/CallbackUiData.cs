/*
 * IUiData payload carrying one parameterless callback for a page to invoke.
 */
using System;

namespace Zenlanix.UiManagment.UiData
{
    public class CallbackUiData : IUiData
    {
        public Action Callback { get; set; }
    }
}

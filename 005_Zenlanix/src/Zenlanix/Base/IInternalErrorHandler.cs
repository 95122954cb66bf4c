/*
 * An internal hook that receives an exception for the implementation to handle.
 */
using System;
using Zenlanix.Networking;

namespace Zenlanix.Base
{
    internal interface IInternalErrorHandler
    {
        void OnException(Exception exception);
    }
}

// The connect attempts that the device search turns down, which the presenter tells apart to clear its connecting
// text.
using System;

namespace DeviceConnections
{
    public static class DeviceSearchExceptions
    {
        public class AlreadyConnected : Exception
        {
            public AlreadyConnected(string message = "The device is already connected") : base(message)
            {
            }
        }

        public class AlreadyConnecting : Exception
        {
            public AlreadyConnecting(string message = "The device is already connecting") : base(message)
            {
            }
        }

        public class AlreadyDisconnecting : Exception
        {
            public AlreadyDisconnecting(string message = "The device is already disconnecting") : base(message)
            {
            }
        }
    }
}

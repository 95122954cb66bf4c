// Raised when a background trajectory run ends, with false for the no-spin path and true for
// the spin path.
using System;

namespace PRIBEVIO
{
    public class FlightCompleteArgs : EventArgs
    {
        public bool WithSpin { get; private set; }

        public FlightCompleteArgs(bool withSpin)
        {
            WithSpin = withSpin;
        }
    }
}

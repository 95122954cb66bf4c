// One ball launch handed to the API-level ball data listeners.
using System;

namespace PRIBEVIO
{
    public class BallDataArgs : EventArgs
    {
        private BallLaunch _data;

        public BallDataArgs(BallLaunch data)
        {
            this.Data = data;
        }

        public BallLaunch Data { get => _data; internal set => _data = value; }
    }
}

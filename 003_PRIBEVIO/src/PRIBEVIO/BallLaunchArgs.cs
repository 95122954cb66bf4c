/*
 * Wraps one BallLaunch record as event arguments so ball-launch handlers receive the launch data.
 */
using System;

namespace PRIBEVIO
{
    public class BallLaunchArgs : EventArgs
    {
        private BallLaunch _data;

        public BallLaunchArgs(BallLaunch data)
        {
            this.Data = data;
        }

        /// <summary>
        /// The internal setter lets only this assembly replace the data; subscribers just read it.
        /// </summary>
        public BallLaunch Data { get => _data; internal set => _data = value; }
    }
}

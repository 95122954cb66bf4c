/*
 * Event data holding one PuttBallLaunch; the setter is internal, so only code in this assembly can
 * replace Data after construction.
 */
using System;

namespace PRIBEVIO
{
	public class PuttBallLaunchArgs : EventArgs
	{
		PuttBallLaunch _data;
				
		public PuttBallLaunchArgs( PuttBallLaunch data )
		{
			Data = data;
		}

		/// <summary>
		/// Ball Data
		/// </summary>
		public PuttBallLaunch Data
		{
			get { return _data; }
			internal set { _data = value; }
		}
	}
}

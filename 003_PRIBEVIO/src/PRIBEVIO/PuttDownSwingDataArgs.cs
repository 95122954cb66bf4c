using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Down swing data event args.
	/// </summary>
	public class PuttDownSwingDataArgs : EventArgs
	{
		PuttDownSwingData _data;


		/// <summary>
		/// Construct an instance with the specified down swing data.
		/// </summary>
		/// <param name="data">Down swing data</param>
		public PuttDownSwingDataArgs( PuttDownSwingData data )
		{
			// Routed through the property so every write goes through the internal setter.
			Data = data;
		}

		/// <summary>
		/// Ball Down Swing Data
		/// </summary>
		public PuttDownSwingData Data
		{
			get { return _data; }
			// Internal setter keeps the down swing record read-only to event subscribers.
			internal set { _data = value; }
		}
	}

}

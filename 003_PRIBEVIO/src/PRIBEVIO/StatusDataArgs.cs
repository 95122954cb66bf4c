using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Status event args. Provides a snapshot of the device status along with new information provided by each status message.
	/// </summary>
	public class StatusDataArgs : EventArgs
	{
		StatusData _data;


		/// <summary>
		/// Construct an instance with the supplied status information.
		/// </summary>
		/// <param name="data">Device status</param>
		public StatusDataArgs( StatusData data )
		{
			// The status snapshot is stored by reference; changes made to it later show through
			// Data.
			Data = data;
		}

		/// <summary>
		/// Status Data
		/// </summary>
		public StatusData Data
		{
			get { return _data; }
			// Internal so only the library can update the snapshot.
			internal set { _data = value; }
		}
	}
}

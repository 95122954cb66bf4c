using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Disconnect data event args.
	/// </summary>
	public class DisconnectDataArgs : EventArgs
	{
		DisconnectData _data;


		/// <summary>
		/// Construct an instance with the supplied disconnect data.
		/// </summary>
		/// <param name="data">Disconnect data</param>
		public DisconnectDataArgs( DisconnectData data )
		{
			// Stored by reference with no null check.
			Data = data;
		}

		/// <summary>
		/// Disconnect Data
		/// </summary>
		public DisconnectData Data
		{
			get { return _data; }
			// Internal setter keeps the disconnect record read-only to clients.
			internal set { _data = value; }
		}
	}
}

namespace PRIBEVIO
{
	/// <summary>
	/// A container object for storing information about any disconnect event.
	/// </summary>
	public class DisconnectData
	{
		/// <summary>
		/// Defaults to false, so a disconnect reports no reconnect attempt unless the library sets
		/// it.
		/// </summary>
		bool _bReconnect = false;
		/// <summary>
		/// Indicates whether an attempt was made to reconnect the device after an unexpected disconnect.
		/// </summary>
		public bool Reconnect
		{
			get { return _bReconnect; }
			internal set { _bReconnect = value; }
		}
	}
}

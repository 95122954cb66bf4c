using System;


namespace PRIBEVIO
{
	/// <summary>
	/// Device assert event args.
	/// </summary>
	public class DeviceAssertDataArgs : EventArgs
	{
		DeviceAssertData _data;


		/// <summary>
		/// Construct an instance with the supplied assert information.
		/// </summary>
		/// <param name="data">Device assert</param>
		public DeviceAssertDataArgs( DeviceAssertData data )
		{
			// Kept as given without validation; a null assert record passes through.
			Data = data;
		}

		/// <summary>
		/// Device Assert Data
		/// </summary>
		public DeviceAssertData Data
		{
			get { return _data; }
			// Only code in this assembly can replace the assert record.
			internal set { _data = value; }
		}
	}
}

namespace PRIBEVIO
{
	/// <summary>
	/// When an assert occurs on the device, the related data will be in this structure.
	/// </summary>
	public class DeviceAssertData
	{
		/// <summary>
		/// Contains the underlying details of the assert to
		/// provide some insight consumable by developers.
		/// </summary>
		public string DeviceAssertString { get; internal set; }

		/// <summary>
		/// Contains an end user consumable message describing assert in some generality.
		/// </summary>
		public string DeviceAssertEndUserString { get; internal set; }

		public override string ToString()
		{
			// Developer detail first, then the end user message, joined by a fixed separator; a
			// null part adds nothing.
			return DeviceAssertString + Localization.StringTable.GetString221() + DeviceAssertEndUserString;
		}
	}
}

using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Raw ball spin event args.
	/// </summary>
	public class SpinDataArgs : EventArgs
	{
		SpinData _data;
		

		/// <summary>
		/// Construct an instance with the specified raw spin data.
		/// </summary>
		/// <param name="data">Spin data</param>
		public SpinDataArgs( SpinData data )
		{
			// The record is not copied, so later changes to it are visible through Data.
			Data = data;
		}

		/// <summary>
		/// Spin Data
		/// </summary>
		public SpinData Data
		{
			get { return _data; }
			// Only this assembly can reassign the record; clients see it as read-only.
			internal set { _data = value; }
		}
	}
}

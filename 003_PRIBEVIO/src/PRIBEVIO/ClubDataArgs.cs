using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Club data event args.
	/// </summary>
	public class ClubDataArgs : EventArgs
	{
		ClubData _data;


		/// <summary>
		/// Construct an instance with the specified club data.
		/// </summary>
		/// <param name="data">Club data</param>
		public ClubDataArgs( ClubData data )
		{
			// Stored by reference with no null check, so Data may return null.
			Data = data;
		}

		/// <summary>
		/// Ball Club Data
		/// </summary>
		public ClubData Data
		{
			get { return _data; }
			// The setter stays internal so event handlers cannot replace the club data.
			internal set { _data = value; }
		}
	}
}

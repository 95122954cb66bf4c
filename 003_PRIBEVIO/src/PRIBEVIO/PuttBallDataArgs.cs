using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Ball data event args. 
	/// </summary>
	public class PuttBallDataArgs : EventArgs
	{
		PuttBallData _data;
		

		public PuttBallDataArgs( PuttBallData data )
		{
			// Stores the reference as given; a null argument is kept and returned by Data.
			Data = data;
		}

		/// <summary>
		/// Ball Data
		/// </summary>
		public PuttBallData Data
		{
			get { return _data; }
			// Internal setter lets the library swap the record while client code can only read it.
			internal set { _data = value; }
		}
	}
}

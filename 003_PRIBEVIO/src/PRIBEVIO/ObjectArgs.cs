using System;


namespace PRIBEVIO
{
	/// <summary>
	/// A container object for storing information about various data outputs represented by the <see cref="RequestType"/>
	/// enumeration.
	/// </summary>
	public class ObjectArgs : EventArgs
	{
		/// <summary>
		/// Request tells consumers which concrete type Data holds; the two fields are set together
		/// only in the constructor.
		/// </summary>
		RequestType _request;
		object _data;
		
		/// <summary>
		/// Constructs a <see cref="ObjectArgs"/> instance with the supplied data.
		/// </summary>
		/// <param name="type">The output data's encapsulating object type. (Example: <c>PuttBallData</c>)</param>
		/// <param name="data">The output data.</param>
		public ObjectArgs( RequestType type, object data )
		{
			Request = type;
			// Data is stored as object with no check that it matches Request, so a cast by the
			// consumer can fail or give null.
			Data = data;
		}

		/// <summary>
		/// The output data's encapsulating object type. (Example: <c>PuttBallData</c>)
		/// </summary>
		public RequestType Request
		{
			get { return _request; }
			internal set { _request = value; }
		}

		/// <summary>
		/// The output data. Cast to the appropriate type specified by the <see cref="Request"/> property.
		/// </summary>
		/// <example>
		/// PuttBallData pd = args.Data as PuttBallData;
		/// </example>
		public object Data
		{
			get { return _data; }
			internal set { _data = value; }
		}
	}
}

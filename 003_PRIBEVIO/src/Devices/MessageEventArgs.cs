/*
 * Wraps one Message as event data; SetMessage can replace it after construction, and GetMessage
 * returns the latest one set.
 */
using System;
using PRIBEVIO.Messaging;

namespace Devices
{
	internal class MessageEventArgs : EventArgs
	{
		Message _message;

		public MessageEventArgs( Message message )
		{
			SetMessage( message );
		}

		public Message GetMessage()
		{
			return _message;
		}

		public void SetMessage( Message message )
		{
			_message = message;
		}
	}
}

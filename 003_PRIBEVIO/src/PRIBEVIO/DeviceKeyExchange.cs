/*
 * Carries a device ID, a session key and a device key; the internal constructor stores the first
 * two as given and reads the key from one field of a JSON string.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PRIBEVIO
{
    public class DeviceKeyExchange
    {
        public string DeviceID
		{
			get;
			private set;
		}

		public byte[] SessionKey
		{
			get;
			private set;
		}

		public string DeviceKey
		{
			get;
			private set;
		}

		internal DeviceKeyExchange()
		{

		}

		internal DeviceKeyExchange(string id, byte[] sessionKey, string exchangeJsonString)
		{
			DeviceID = id;
			SessionKey = sessionKey;

			// A malformed string or a missing field throws here; the catch logs it and sets a
			// fixed key string, so the exception does not leave the constructor.
			try
			{
				// Parse JSON string
				JObject jsonData = JObject.Parse(exchangeJsonString);
				DeviceKey = jsonData[Localization.StringTable.GetString205()].ToObject<string>();
			}
			catch (Exception ex)
			{
				DeviceAPI.WriteLog(Localization.StringTable.GetString206() + ex, false, false, false, false, false);
				DeviceKey = Localization.StringTable.GetString207();
			}
		}
    }
}

/*
 * Holds the session identifier string returned by a device key exchange; no checks on the value.
 */
namespace PRIBEVIO
{
    public class ExchangeDeviceKeyResponse
    {
        public string SessionID
        {
            get
            {
                return this.sessionId;
            }
            set
            {
                this.sessionId = value;
            }
        }

        private string sessionId;
    }
}

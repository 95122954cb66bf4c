/*
 * Holds a single device docket string returned by a device request, with no checks on the value.
 */
namespace PRIBEVIO
{
    public class DeviceDocketResponse
    {
        public string DeviceDocket
        {
            get
            {
                return this.deviceDocket;
            }
            set
            {
                this.deviceDocket = value;
            }
        }

        private string deviceDocket;
    }
}

/*
 * Declares an instance string field, initialized to empty, on the partial class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        internal string extraInfo = string.Empty;
    }
}

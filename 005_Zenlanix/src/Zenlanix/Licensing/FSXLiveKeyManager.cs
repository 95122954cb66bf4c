using UnityEngine;

namespace Zenlanix.Licensing
{
    /// <summary>
    /// GetID selects the test application ID only when testServer is set, and nothing shown here
    /// sets it.
    /// </summary>
    public class FSXLiveKeyManager
    {
        public static readonly string appID = "YOUR_APP_ID";
        public static readonly string appTestID = "YOUR_TEST_APP_ID";

        static bool testServer = false;

        public static string GetID
        {
            get
            {
                if (!testServer)
                    return appID;
                else
                    return appTestID;
            }
        }
    }
}

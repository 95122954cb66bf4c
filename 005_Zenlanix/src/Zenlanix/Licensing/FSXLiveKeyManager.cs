using UnityEngine;

namespace Zenlanix.Licensing
{
    /// <summary>
    /// GetID selects the test application ID only when testServer is set, and nothing shown here
    /// sets it.
    /// </summary>
    public class FSXLiveKeyManager
    {
        // The application's registration id (a GUID, as the session upload parses it), the project's own.
        public static readonly string appID = "8fc3ef88-d1b2-44c1-a480-2648278783b5";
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

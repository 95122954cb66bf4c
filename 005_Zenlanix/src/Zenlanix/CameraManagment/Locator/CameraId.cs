/*
 * String ids for cameras registered with the location coordinator, plus an inspector dropdown list
 * built from them.
 */
namespace Zenlanix.CameraManagment.Locator
{
    using System.Collections;
    using Sirenix.Utilities;
    using Sirenix.OdinInspector;

    public static class CameraId
    {
        /// <summary>
        /// The array can list the constants declared below because const values are compiled in
        /// rather than read at initialisation time.
        /// </summary>
        public static string[] Cameras = new[]
        {
            UICameraDisplay1,
            UICameraDisplay2,
            CameraDefaultLayout1,
            CameraDefaultLayout2,
            OG_CameraUI,
            Isometric
        };

        public const string UICameraDisplay1 = "UICameraDisplay1";
        public const string UICameraDisplay2 = "UICameraDisplay2";
        public const string CameraDefaultLayout2 = "CameraDefaultLayout2";
        public const string Isometric = "Isometric";
        public const string OG_CameraUI = "OG_CameraUI";
        public const string CameraDefaultLayout1 = "CameraDefaultLayout1";

        public static IEnumerable ALL_CAMERA_IDS
        {
            get
            {
                // A new Odin ValueDropdownList is built from Cameras on every access.
                var list = new ValueDropdownList<string>();
                Cameras.ForEach(x => list.Add(x));
                return list;
            }
        }
    }
}

/*
 * Serializable group of the top view's path, spin axis, face-to-target and push-pull objects.
 */
using UnityEngine;

namespace UI.Reports.ClubScreen{
    [System.Serializable]
    public class TopView{
        public GameObject path;
        public GameObject spinAxis;
        public GameObject faceToTarget;
        public GameObject pushPull;
    }   
}

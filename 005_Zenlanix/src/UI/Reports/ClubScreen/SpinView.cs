/*
 * Serializable group of the spin view's spin axis and total spin objects.
 */
using UnityEngine;

namespace UI.Reports.ClubScreen{
    [System.Serializable]
    public class SpinView{
        public GameObject spinAxis;
        public GameObject totalSpin;
    }   
}

/*
 * Serializable group of the side view's angle of attack, loft, launch angle and total spin
 * objects.
 */
using UnityEngine;

namespace UI.Reports.ClubScreen{
    [System.Serializable]
    public class SideView{
        public GameObject angleOfAttack;
        public GameObject loft;
        public GameObject launchAngle;
        public GameObject totalSpin;
        
    }   
}

/*
 * On Start, activates the entry of additiveDrivingRanges at index selectedRange and deactivates
 * every other one; an out-of-range index leaves all inactive, and a null list is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.LowpolyRange
{
    public class SelectRange : MonoBehaviour
    {
        [SerializeField] private int selectedRange = default;
        [SerializeField] List<GameObject> additiveDrivingRanges = default;
        
        private void Start()
        {
            if (additiveDrivingRanges !=null)
            {
                for (int i = 0; i < additiveDrivingRanges.Count; i++)
                {
                    additiveDrivingRanges[i].SetActive(i == selectedRange);
                }
            }
        }
    }
}

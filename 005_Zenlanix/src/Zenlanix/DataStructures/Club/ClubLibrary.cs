// The asset listing every club type and its clubs, shown by the club pickers.
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.DataStructures.Club
{
    [CreateAssetMenu(fileName = "ClubLibrary-", menuName = "Zenlanix/DataStructures/ClubLibrary")]
    public class ClubLibrary : ScriptableObject
    {
        [SerializeField] private List<ClubTypeGroup> clubGroups = new List<ClubTypeGroup>();

        public List<ClubTypeGroup> GetClubGroups => clubGroups;

        public void Initialize()
        {
            foreach (ClubTypeGroup clubGroup in clubGroups)
            {
                clubGroup.Initialize();
            }
        }
    }
}

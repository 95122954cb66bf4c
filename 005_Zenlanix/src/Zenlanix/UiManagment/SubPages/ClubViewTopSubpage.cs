/*
 * Tagged IClubSettingsSubpageType, with an empty InitializeAsync override, so it only stores its
 * root.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class ClubViewTopSubpage : BaseSubpage , IClubSettingsSubpageType
    {
        public ClubViewTopSubpage(GameObject subpage) : base(subpage) { }
        public override void InitializeAsync()
        {
           
        }
    }   
}

/*
 * Chooses one of six configured club-type sprites for a shot group and returns its texture as a
 * report image stream. The shot group is the ShotGroupDataSource's own group, or else the first
 * group of a SessionDataSource, or else null after an error log. A missing shot group and an
 * unmatched club type both end at the driver icon.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Reports.Modules.DataSources;
using System;
using System.Linq;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "ClubImageModule-", menuName = "Zenlanix/Reports/Modules/ClubImageModule")]
    public class ClubImageModule : SerializedImageModule
    {
        [SerializeField] private Sprite driverIcon;
        [SerializeField] private Sprite fairwayIcon;
        [SerializeField] private Sprite hybridIcon;
        [SerializeField] private Sprite ironIcon;
        [SerializeField] private Sprite putterIcon;
        [SerializeField] private Sprite wedgeIcon;
        [SerializeField] private ImageType imageType;

        /// <summary>
        /// Each failed TryCast is caught as InvalidCastException and the next option is tried; a
        /// session with no shot groups yields null through FirstOrDefault.
        /// </summary>
        public ShotGroup GetShotGroupFromDataSource(ModuleDataSource moduleDataSource)
        {
            try
            {
                return ShotGroupDataSource.TryCast(moduleDataSource).ShotGroup;
            }
            catch (InvalidCastException ex1)
            {
                try
                {
                    return SessionDataSource.TryCast(moduleDataSource).ShotGroups.FirstOrDefault();
                }
                catch (InvalidCastException ex2)
                {
                    Tools.Logger.LogError(@"This DataSource could not be cast to ShotGroupDataSource or SessionDataSource!");
                    return null;
                }
            }
        }

        protected override System.IO.Stream GetImageStream(ModuleDataSource moduleDataSource)
        {
            var shotGroup = GetShotGroupFromDataSource(moduleDataSource);
            Sprite pictureToUse = null;
            // Driver is the value kept when no shot group was found.
            Club.ClubTypes clubType = Club.ClubTypes.Driver;

            if (shotGroup == null)
            {
                Tools.Logger.LogError($"shotGroup was null!");
            }
            else
            {
                // Reads the type from the shot group's Club and casts its stored number to the
                // enum; a number with no case below goes to the default branch.
                clubType = (Club.ClubTypes)shotGroup.Club.ClubType;
            }

            switch (clubType)
            {
                case Club.ClubTypes.Driver:
                    pictureToUse = driverIcon;
                    break;
                case Club.ClubTypes.Fairway:
                    pictureToUse = fairwayIcon;
                    break;
                case Club.ClubTypes.Hybrid:
                    pictureToUse = hybridIcon;
                    break;
                case Club.ClubTypes.Iron:
                    pictureToUse = ironIcon;
                    break;

                case Club.ClubTypes.Wedge:
                    pictureToUse = wedgeIcon;
                    break;
                    
                case Club.ClubTypes.Putter:
                    pictureToUse = putterIcon;
                    break;

                default:
                    Tools.Logger.LogError($"clubType was out of valid range, defaulting to driverIcon");
                    pictureToUse = driverIcon;
                    break;
            }

            // Encoded in the serialized imageType, which matches what GetImageType returns.
            return pictureToUse.texture.GetMemoryStream(imageType);
        }

        protected override ImageType GetImageType() => imageType;
    }
}

/*
 * Picks one of three configured sprites by the ball type of a shot group and returns that sprite's
 * texture as an image stream for the report. The shot group comes from a ShotGroupDataSource when
 * the data source casts to one, or else from the first shot group of a SessionDataSource. When
 * neither cast works, the lookup logs an error and yields null, and the image falls back to the
 * pro ball icon.
 */
using Zenlanix.DataStructures.Ball;
using Zenlanix.Reports.Modules.DataSources;
using System;
using System.Linq;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "BallImageModule-", menuName = "Zenlanix/Reports/Modules/BallImageModule")]
    public class BallImageModule : SerializedImageModule
    {
        [SerializeField] private Sprite consumerIcon;
        [SerializeField] private Sprite proIcon;
        [SerializeField] private Sprite rangeIcon;
        [SerializeField] private ImageType imageType;

        /// <summary>
        /// Tries the shot-group cast first and the session cast second, moving on when TryCast
        /// throws InvalidCastException; a session with no shot groups yields null through
        /// FirstOrDefault.
        /// </summary>
        private ShotGroup GetShotGroupFromDataSource(ModuleDataSource moduleDataSource)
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
            // Pro is the value kept when no shot group was found.
            Ball.BallTypes ballType = Ball.BallTypes.Pro;

            if (shotGroup == null)
            {
                Tools.Logger.LogError($"shotGroup was null!");
            }
            else
            {
                // The stored ball type number is cast straight to the enum; a number that matches
                // no case goes to the default branch below and gets the consumer icon.
                ballType = (Ball.BallTypes)shotGroup.BallType;
            }

            switch (ballType)
            {
                case Ball.BallTypes.Consumer:
                    pictureToUse = consumerIcon;
                    break;
                case Ball.BallTypes.Pro:
                    pictureToUse = proIcon;
                    break;
                case Ball.BallTypes.Range:
                    pictureToUse = rangeIcon;
                    break;
                default:
                    Tools.Logger.LogError($"ballType was out of valid range, defaulting to consumerIcon");
                    pictureToUse = consumerIcon;
                    break;
            }

            // Encoded in the serialized imageType, the same value GetImageType reports.
            return pictureToUse.texture.GetMemoryStream(imageType);
        }

        protected override ImageType GetImageType() => imageType;
    }
}

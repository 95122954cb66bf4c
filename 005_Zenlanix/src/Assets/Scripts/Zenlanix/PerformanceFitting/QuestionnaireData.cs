/*
 * Holds one player's fitting questionnaire answers as plain settable properties. These cover
 * handicap, the current club's type, brand, model, loft and shaft flex, current and desired shot
 * height, direction and shape, the primary objective, aesthetics and excluded brands.
 */
namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    using System.Collections.Generic;
    using SelmeDex;

    public class QuestionnaireData
    {
        public QuestionnaireData()
        {
            // The excluded-brand list starts empty so callers can add to it straight away, though
            // the setter can still replace it.
            ExcludedBrands = new List<string>();
        }

        public FsxLivePlayer<PerformanceSession, PerformanceShot> Player { get; set; }
        public string Handicap { get; set; }
        public ClubType ClubType { get; set; }
        public string ClubBrand { get; set; }
        public string ClubModel { get; set; }
        public float ClubLoft { get; set; }
        public ShaftFlex ShaftFlex { get; set; }
        public ShotHeight CurrentShotHeight { get; set; }
        public ShotHeight DesiredShotHeight { get; set; }
        public DirectionalTendency CurrentDirectionalTendency { get; set; }
        public DirectionalTendency DesiredDirectionalTendency { get; set; }
        public ShotShape CurrentShotShape { get; set; }
        public ShotShape DesiredShotShape { get; set; }
        public PerformanceFittingObjective PrimaryObjective { get; set; }
        public bool IsAestheticsImportant { get; set; }
        public List<string> ExcludedBrands { get; set; }
        public bool IsLaunchAngleKeyImprovementOpportunity { get; set; }
        public string ClubImageId { get; set; }
    }

}

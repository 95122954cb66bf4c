/*
 * Turns a shot shape into a button label that depends on the player's handedness. The
 * panel-building and data overrides do nothing here.
 */
namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public class BasePerformanceFitShotShape : global::Zenlanix.PerformanceFitting.PerformanceFitBasePanel
    {
        private const string DrawHook = "DRAW-HOOK";
        private const string FadeSlice = "FADE-SLICE";

        protected override void GeneratePanel()
        {
        }

        protected override void SetData()
        {
        }

        /// <summary>
        /// Left for a right-hander or Right for a left-hander gives DRAW-HOOK, and the mirror pair
        /// gives FADE-SLICE. Any other shape falls back to its enum name.
        /// </summary>
        protected string DefineButtonText(bool isRightHanded, ShotShape shotShape)
        {
            if ((isRightHanded && shotShape == ShotShape.Left) || (!isRightHanded && shotShape == ShotShape.Right))
            {
                return DrawHook;
            }

            if ((isRightHanded && shotShape == ShotShape.Right) || (!isRightHanded && shotShape == ShotShape.Left))
            {
                return FadeSlice;
            }

            return shotShape.ToString();
        }
    }
}

/*
 * IUiData payload of float radius, distance and minimum distance plus carry-mode and static-mode
 * flags.
 */
namespace Zenlanix.UiManagment.UiData
{
    public class TargetModeUiData : IUiData
    {
        public float Radius{ get; set; }
        public float Distance { get; set; }
        public float MinDistance { get; set; }
        public bool IsCarryMode { get; set; }
        public bool IsStaticMode { get; set; }
    }
}

/*
 * IUiData payload with a shot count and two boolean display flags.
 */
namespace Zenlanix.UiManagment.UiData
{
    public class GamerTastingUiData : IUiData
    {
        public int ShotsCount { get; set; }
        public bool IsTenShotsBound { get; set; }
        public bool IsShowMessage { get; set; }
    }
}

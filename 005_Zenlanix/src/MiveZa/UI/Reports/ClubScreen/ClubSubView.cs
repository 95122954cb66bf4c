/*
 * Lists four club views: top, side, spin and impact.
 */
namespace MiveZa.UI.Reports.ClubScreen
{
    public enum ClubSubView
    {
        Top, Side, Spin, Impact
    }
}

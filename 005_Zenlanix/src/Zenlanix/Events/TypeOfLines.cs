// Which line overlay an EventRaiserToggle switches.
namespace Zenlanix.Events
{
    public enum TypeOfLines
    {
        Tracers,
        Distance,
        Ellipses,
        Offline,
        ApexGrid,
        Curve
    }
}

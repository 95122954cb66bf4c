// The displays that a camera or canvas can be sent to (MobileCameraDisplayHandler, MobileCanvasDisplayHandler); each value is the display index it is cast to.
public static class DisplayHandler
{
    public enum Display
    {
        Display1,
        Display2,
        Display3,
        Display4,
        Display5,
        Display6,
        Display7,
        Display8
    }
}

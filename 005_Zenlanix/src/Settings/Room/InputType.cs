// Which room setting a room configuration input field edits (RoomConfigInputField, RoomConfigPanelController).
namespace Settings.Room
{
    /// <summary>
    /// Screen size, the device offsets on the three axes and the azimuth adjustment.
    /// </summary>
    public enum InputType
    {
        Width,
        Height,
        DX,
        DY,
        DZ,
        Azimuth
    }
}

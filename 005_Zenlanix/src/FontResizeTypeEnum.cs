/// <summary>
/// Wraps the font resize modes None, Scale and Screen.
/// </summary>
public class FontResizeTypeEnum
{
    public enum FontResizeType
    {
        None, Scale, Screen
    }
}

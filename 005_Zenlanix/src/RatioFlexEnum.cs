/// <summary>
/// Wraps the options Auto, ParentWidth, ParentHeight and MatchParent.
/// </summary>
public class RatioFlexEnum
{
    public enum RatioFlex
    {
        Auto, ParentWidth, ParentHeight, MatchParent
    }
}

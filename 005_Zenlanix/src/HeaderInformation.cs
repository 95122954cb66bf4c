/// <summary>
/// Fixed record of one report header: its nesting level, its text, an attached object of any type,
/// and whether it counts as club statistics.
/// </summary>
public class HeaderInformation
{
    public int HeaderLevel { get; }
    public string HeaderText { get; }
    public object HeaderObject { get; }
    public bool IsClubStatistic { get; }

    public HeaderInformation(int headerLevel, string headerText, object headerObject, bool isClubInfo)
    {
        HeaderLevel = headerLevel;
        HeaderText = headerText;
        HeaderObject = headerObject;
        IsClubStatistic = isClubInfo;
    }
}

/// <summary>
/// Holds target-mode settings for a session; CarryMode returns the localized "Carry" or "Total"
/// label depending on isCarryMode.
/// </summary>
public class TargetModeSessionData
{
    public float targetDistance;
    public float minimumTargetDistance;
    public float targetRadius;
    public float targetRadiusPercentage;
    public bool isCarryMode;
    public bool isStaticMode;

    public float lastRandomDistance;
    public float lastRandomRadius;

    public string CarryMode => isCarryMode ? LanguageProcessor.GetString("Carry") : LanguageProcessor.GetString("Total");
}

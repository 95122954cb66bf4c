// The background indices of the information popup (InformationPopupPageComponent.SetBackground).
namespace Assets.Scripts.Zenlanix.UiManagment.PageComponents
{
    /// <summary>
    /// Same order as InformationPanelUiData.BGType, whose value is passed in as the index: the
    /// first two pick a sprite, the last one shows no background.
    /// </summary>
    public enum BackgroundType
    {
        Waves,
        Grid,
        MinimalEmptyBackground
    }
}

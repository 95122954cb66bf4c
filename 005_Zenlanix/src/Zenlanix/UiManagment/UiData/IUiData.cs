// Marker for the data objects that UiManager hands to a page (SetActive/SetData).
namespace Zenlanix.UiManagment.UiData
{
    /// <summary>
    /// Data handed to a page when it is shown or updated.
    /// </summary>
    public interface IUiData
    {
    }
}

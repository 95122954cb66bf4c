/*
 * Single true/false value handed to a page as its IUiData payload.
 */
namespace Zenlanix.UiManagment.UiData
{
    public class BoolStateUiData : IUiData
    {
        public bool Data { get; set; }
    }
}

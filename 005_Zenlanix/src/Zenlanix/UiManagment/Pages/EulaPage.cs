/*
 * Page that exposes the EULA screen component found on its page GameObject.
 */
using Zenlanix.Components.UI;
using Zenlanix.Saving;

namespace Zenlanix.UiManagment.Pages
{
    public class EulaPage: BasePage
    {
        public EulaPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }
        public EulaScreenComponent GetEulaScreenComponent()
        {
            // Looked up on each call; the result is null if the GameObject has no such component.
            return page.GetComponent<EulaScreenComponent>();
        }
    }
}

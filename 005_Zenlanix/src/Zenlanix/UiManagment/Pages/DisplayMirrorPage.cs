/*
 * Mirror page whose children are recolored with the DefaultLayoutPage as context instead of
 * itself.
 */
using Zenlanix.Extensions;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class DisplayMirrorPage : BasePage
    {
        public DisplayMirrorPage(IUiManager uiManager) : base(uiManager)
        {
        }
        
        protected override void ChangeChildrenColors()
        {
            // Unlike the base version, this has no null check on page, so page must be set.
            page.transform.GetAllChildren().ForEach(x => ServiceLocator.Instance.ColorChangeController.ResetObjectColor(_uiManager.GetElement<DefaultLayoutPage>(), x.gameObject));
        }

        public override void Initialize()
        {
            base.Initialize();

            // base.Initialize already runs this override once, so this is a second pass.
            ChangeChildrenColors();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}

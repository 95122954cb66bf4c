/*
 * Vertical layout group that, in Awake, gives itself a CanvasGroup, hides it and sets spacing to
 * the zero constant.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Components.Layout
{
    public class ShotTreeVerticalLayoutController : VerticalLayoutGroup
    {
        private const float _mobileSpacing = -40f;
        private const float _pcSpacking = 0;
        private CanvasGroup _canvasGroup;

        protected override void Awake()
        {
            base.Awake();
            // _canvasGroup is not serialized, so it is null when Awake starts and the AddComponent
            // branch runs.
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            if (_canvasGroup != null)
            {
                _canvasGroup.HideAndDeactivate();
            }

            spacing = _pcSpacking;
        }
    }
}

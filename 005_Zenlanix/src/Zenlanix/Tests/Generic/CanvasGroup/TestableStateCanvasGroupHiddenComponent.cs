/*
 * State check for an object that must carry a CanvasGroup: every instance counts as a valid
 * target, and its test action fetches that CanvasGroup.
 */
using UnityEngine;

namespace Zenlanix.Tests.Generic.CanvasGroup
{
    [RequireComponent(typeof(UnityEngine.CanvasGroup))]
    public class TestableStateCanvasGroupHiddenComponent : TestableStateComponent
    {
        protected override bool IsCorrectTestableComponent()
        {
            return true;
        }

        protected override void ExecuteTestableAction()
        {
            var canvasGroup = GetComponent<UnityEngine.CanvasGroup>();
        }
    }
}

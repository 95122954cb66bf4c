
/*
 * Makes only the button at sibling index 0, its parent's first child, a valid test target.
 */
namespace Zenlanix.Tests.Buttons.PerformanceAnalysis
{
    public class TestableButtonSelectPlayer : TestableButtonComponent
    {
        protected override bool IsCorrectTestableComponent()
        {
            return transform.GetSiblingIndex() == 0;
        }
    }
}

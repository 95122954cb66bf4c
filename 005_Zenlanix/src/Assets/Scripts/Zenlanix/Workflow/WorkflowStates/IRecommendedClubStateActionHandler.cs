/*
 * Defines a handler that switches the recommended clubs state into or out of compare mode.
 */
namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public interface IRecommendedClubStateActionHandler
    {
        void SetCompareModeForRecommendedClubs(bool value);
    }
}

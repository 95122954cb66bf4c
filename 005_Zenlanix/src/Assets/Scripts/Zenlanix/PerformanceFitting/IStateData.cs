// Marker for the data that a questionnaire workflow state is handed (ISubWorkflowState.SetData, QuestionnaireDataFacade).
namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    /// <summary>
    /// Data shared by the questionnaire workflow states and passed on to their pages.
    /// </summary>
    public interface IStateData
    {
    }
}

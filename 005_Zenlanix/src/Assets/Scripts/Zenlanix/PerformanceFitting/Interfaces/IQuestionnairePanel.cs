/*
 * Defines a questionnaire panel that can be handed a questionnaire data facade and can fill in its
 * own contents.
 */
namespace Assets.Scripts.Zenlanix.PerformanceFitting.Interfaces
{
    public interface IQuestionnairePanel
    {
        void PopulatePanel();

        void DataInject(QuestionnaireDataFacade questionnaireDataFacade);
    }
}

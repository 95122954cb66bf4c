/*
 * Plain UI data carrier holding an average shot together with questionnaire and optimal-model
 * data, with public fields and no logic.
 */
using Zenlanix.UiManagment.UiData;
using Scripts.Data.PerformanceFittingData;
using SytaTra.Models.ClubRecommendation;

namespace Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal
{
    public class ShortShotAverageData : IUiData
    {
        public PerformanceShot averageShot;
        public QuestionnaireDataFacade questionnaireDataFacade;
        public OptimalModel optimalModel;
    }
}

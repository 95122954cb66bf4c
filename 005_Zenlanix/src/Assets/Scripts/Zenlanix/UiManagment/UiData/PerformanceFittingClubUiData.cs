/*
 * UI data carrying the list of club testing models handed to a club page.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Zenlanix.UiManagment.UiData;
using System.Collections.Generic;

namespace Assets.Scripts.Zenlanix.UiManagment.UiData
{
    public class PerformanceFittingClubUiData : IUiData
    {
        public List<ClubTestingModel> clubForTestingData;
    }
}

/*
 * IUiData payload grouping a prefab name string, a System.Type and an IStateData object for the
 * page that receives it.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.ShotProcessing;

namespace Zenlanix.UiManagment.UiData
{
    public class QuestionnaireUiData: IUiData
    {
        public string PrefabName
        {
            get;
            set;
        }
        
        public Type ClassType
        {
            get;
            set;
        }
        
        public IStateData Data
        {
            get;
            set;
        }
    }
}

using System;
using System.Collections.Generic;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "WorkflowLibrary-", menuName = "Zenlanix/Workflows/WorkflowLibrary")]
    public class WorkflowLibrary : ScriptableObject
    {
        [SerializeField]
        private Workflow[] workflows;

        private Dictionary<Guid, Workflow> workflowDictionary = new Dictionary<Guid, Workflow>();
        
        public Workflow GetWorkflow(string key)
        {
            Guid.TryParse(key, out Guid guid);
            workflowDictionary.TryGetValue(guid, out Workflow workflow);
            return workflow;
        }

        /// <summary>
        /// Must run once only; a second call re-adds the same GUIDs and Dictionary.Add throws. Each
        /// workflow also initializes its branches here.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < workflows.Length; i++)
            {
                workflows[i].Initialize();
                workflowDictionary.Add(workflows[i].GetGuidKey(), workflows[i]);
            }
        }
    }
}

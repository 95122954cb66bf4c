/*
 * Indexes a set of workflow assets by GUID so a workflow can be found from its string key.
 * Initialize also initializes each workflow, and GetWorkflow returns null for a key that was not
 * added, including before Initialize has run.
 */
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

        private bool initialized;
        
        public Workflow GetWorkflow(string key)
        {
            // A key that does not parse or is not present yields null.
            Guid.TryParse(key, out Guid guid);
            workflowDictionary.TryGetValue(guid, out Workflow workflow);
            return workflow;
        }

        /// <summary>
        /// Runs once only; later calls return without re-adding the same GUIDs. Each
        /// workflow also initializes its branches here.
        /// </summary>
        public void Initialize()
        {
            if (initialized)
            {
                return;
            }
            // Set before the loop, so a failure partway through still leaves the library marked as
            // initialized.
            initialized = true;
            for (int i = 0; i < workflows.Length; i++)
            {
                workflows[i].Initialize();
                workflowDictionary.Add(workflows[i].GetGuidKey(), workflows[i]);
            }
        }
    }
}

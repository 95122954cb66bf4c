/*
 * Asset describing one report: page orientation and margins, plus module lists for the cover,
 * content, advertisement and post-generation stages. The cover, content and ad getters each return
 * a new list with the marginals module first, when one is set, followed by that stage's modules.
 * The post-generation list is returned as it is and holds only fixed-layout modules.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Reports
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Zenlanix/Reports/Report")]
    public class Report : ScriptableObject
    {
        [Header("Report Settings")]
        [SerializeField] private Orientation orientation;
        [SerializeField] private Margins margins;

        [Header("Modules")]
        [SerializeField] private Modules.MarginalsModule marginalsModule;
        [SerializeField] private List<Modules.Module> coverModules;
        [SerializeField] private List<Modules.Module> contentModules;
        [SerializeField] private List<Modules.Module> advertisementModules;
        [SerializeField] private List<Modules.FixedModule> postGeneratedReportModules;

        public Orientation Orientation => orientation;

        public Margins GetMargins() => margins;

        /// <summary>
        /// Reads only orientation and margins from the JSON; the module lists are not touched.
        /// </summary>
        public Report(string jsonString)
        {
            SetFields(JsonUtility.FromJson<ReportSettings>(jsonString));
        }

        /// <summary>
        /// Holds the part of the settings that JsonUtility reads from JSON.
        /// </summary>
        [System.Serializable]
        private class ReportSettings
        {
            public Orientation orientation;
            public Margins margins;
        }
        public List<Modules.Module> GetCoverModules()
        {
            List<Modules.Module> tempModuleList = new List<Modules.Module>();
            if (marginalsModule != null)
            {
                tempModuleList.Add(marginalsModule);
            }
            tempModuleList.AddRange(coverModules);
            return tempModuleList;
        }

        public List<Modules.Module> GetAdModules()
        {
            List<Modules.Module> tempModuleList = new List<Modules.Module>();
            if (marginalsModule != null)
            {
                tempModuleList.Add(marginalsModule);
            }
            tempModuleList.AddRange(advertisementModules);
            return tempModuleList;
        }

        public List<Modules.Module> GetContentModules()
        {
            List<Modules.Module> tempModuleList = new List<Modules.Module>();
            if (marginalsModule != null)
            {
                tempModuleList.Add(marginalsModule);
            }
            tempModuleList.AddRange(contentModules);
            return tempModuleList;
        }

        public List<Modules.FixedModule> GetFinalReportModules()
        {
            // Returns the serialized list itself, so changes made by a caller alter this asset's
            // list.
            return postGeneratedReportModules;
        }

        /// <summary>
        /// Page rotation in degrees: Landscape gives 90, and Portrait or any other value gives 0.
        /// </summary>
        public int GetRotation()
        {
            switch (orientation)
            {
                case Orientation.Portrait:
                   return 0;
                case Orientation.Landscape:
                    return 90;
                default:
                    return 0;
            }
        }
        private void SetFields(ReportSettings settings)
        {
            orientation = settings.orientation;
            margins = settings.margins;
        }
    }
}

/*
 * A table cell holding one report module, whose PDF output for the given data source becomes the
 * cell content. The copy constructor clones the module with Object.Instantiate instead of sharing
 * it. With no module, or a module that is not a ContentModule, the content is null; only the
 * second case is logged.
 */
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Tools;
using System;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules.Table
{
    [Serializable]
    public class ModuleCell : Cell
    {
        public Module module;

        public ModuleCell()
        {

        }

        public ModuleCell(ModuleCell moduleCell) : base(moduleCell)
        {
            this.module = UnityEngine.Object.Instantiate(moduleCell.module);
        }

        protected override PdfFlowContent GeneratePdfContent(ModuleDataSource moduleDataSource)
        {
            if (this.module == null)
            {
                return null;
            }

            var contentModule = this.module as ContentModule;

            if (contentModule != null)
            {
                return contentModule.GeneratePdfContent(moduleDataSource);
            }
            else
            {
                Logger.LogError("Module could not be cast to ContentModule");
            }

            return null;
        }
    }
}

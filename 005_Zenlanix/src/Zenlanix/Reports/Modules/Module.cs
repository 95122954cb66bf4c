/*
 * Base report module that gives each instance a new GUID key on Awake and lets subclasses write to
 * a PDF document. By default it writes nothing.
 */
using System;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Tools;
using Xfinium.Pdf;

namespace Zenlanix.Reports.Modules
{
    public  class Module : DataModel
    {
        private void Awake()
        {
            SetGuidKey(Guid.NewGuid());
        }

        public virtual void ApplyToDocument(PdfDocument document, DataSource dataSource)
        {
        }
    }
}

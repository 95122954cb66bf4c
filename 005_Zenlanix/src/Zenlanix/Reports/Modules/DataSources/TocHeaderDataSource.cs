/*
 * Supplies a table-of-contents header's title and page number as the keys HeaderTitle and
 * PageNumber. They are layered over the cover source's interpreter, so cover keys remain
 * available. Values are fixed at construction. The copy constructor copies them and shares the
 * source's interpreter.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Reports.Modules.DataInterpreters;
using Zenlanix.Repositories;
using UnityEngine;

namespace Zenlanix.Reports.Modules.DataSources
{
    public class TocHeaderDataSource : CoverModuleDataSource
    {
        private StringDataInterpreter stringDataInterpreter;

        public string HeaderTitle { get; }

        public int PageNumber { get; }


        public TocHeaderDataSource(CoverModuleDataSource moduleDataSource, string pageTitle, int pageNumber, SessionDataAggregator sessionDataAggregator) : base(moduleDataSource, sessionDataAggregator)
        {
            // Both values are assigned before the dictionary is built, because the builder reads
            // them.
            HeaderTitle = pageTitle;
            PageNumber = pageNumber;
            
            var data = ConstructStringDataInjectionDictionary();
            stringDataInterpreter = new StringDataInterpreter(base.StringDataInterpreter, data);
        }

        public TocHeaderDataSource(TocHeaderDataSource tocHeaderDataSource, SessionDataAggregator sessionDataAggregator) : base(tocHeaderDataSource, sessionDataAggregator)
        {
            // With a null source, the error is logged and the title and page number stay null and
            // zero.
            if (tocHeaderDataSource == null)
            {
                Debug.LogError("CoverModuleDataSource was null!"); 
            }
            else
            {
                HeaderTitle = tocHeaderDataSource.HeaderTitle;
                PageNumber = tocHeaderDataSource.PageNumber;
            }
            
            stringDataInterpreter = tocHeaderDataSource.stringDataInterpreter;
        }

        /// <summary>
        /// Throws on a wrong type instead of returning null.
        /// </summary>
        public static TocHeaderDataSource TryCast(DataSource dataSource)
        {
            if (dataSource is TocHeaderDataSource data)
                return data;
            
            throw new InvalidCastException($"Failed to cast DataSource to {nameof(TocHeaderDataSource)}");
        }

        protected override StringDataInterpreter StringDataInterpreter
        {
            get { return stringDataInterpreter; }
        }

        private Dictionary<string,string> ConstructStringDataInjectionDictionary()
        {
            // "D2" zero-pads page numbers to two digits: 3 becomes "03", 12 stays "12", and 123
            // prints in full.
            var retDict = new Dictionary<string, string>()
            {
                {"HeaderTitle", HeaderTitle},
                {"PageNumber", PageNumber.ToString("D2")}
            };
            
            return retDict;
        }
    }
}

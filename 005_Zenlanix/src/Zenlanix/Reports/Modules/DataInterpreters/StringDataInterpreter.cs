/*
 * Replaces each token in a string with its resolved string value, using the base key scan and
 * parent-chain lookup. For example, with ParamName mapped to "Speed", "{{ParamName}} avg" becomes
 * "Speed avg".
 */
using System;
using System.Collections.Generic;

namespace Zenlanix.Reports.Modules.DataInterpreters
{
    public class StringDataInterpreter : DataInterpreter<string>
    {
        public StringDataInterpreter(StringDataInterpreter parent, Dictionary<string,string> stringToDataDict, string startToken = "{{", string endToken = "}}") : base(parent, stringToDataDict, startToken, endToken)
        {
            
        }

        public string TryDataInjectionToString(string inputString)
        {
            if (inputString == null)
            {
                throw new ArgumentNullException("inputString is null!");
            }

            var workingString = inputString.Substring(0);
            var tokenList = FindAllKeys(inputString, startToken, endToken);
            // Throws if any key cannot be resolved, so a partly substituted string is never
            // returned.
            var stringToDataList = TryGetData(inputString);

            if (tokenList.Count != stringToDataList.Count)
            {
                throw new DataMisalignedException("Count of keys did not match count of values!");
            }

            for (var i = 0; i < tokenList.Count; i++)
            {
                var token = tokenList[i];
                var data = stringToDataList[i];
                // Replace swaps every occurrence of the token, so a repeated key is fully replaced
                // on its first pass and later passes change nothing.
                workingString = workingString.Replace(startToken + token + endToken, data);
            }
            
            return workingString;
        }
    }
}

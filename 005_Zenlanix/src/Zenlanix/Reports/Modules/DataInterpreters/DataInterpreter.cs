/*
 * Base for token lookups: a string is scanned for keys wrapped in start and end tokens, "{{" and
 * "}}" by default, and each key is resolved against a dictionary. Keys missing from this instance
 * are looked up in the parent, recursively, so a child can add or override keys while inheriting
 * the rest. TryGetData returns values in the order their keys appear and throws if any key is
 * unknown.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Tools;

namespace Zenlanix.Reports.Modules.DataInterpreters
{
    public abstract class DataInterpreter<T>
    {
        protected Dictionary<string, T> stringToDataDict;
        protected DataInterpreter<T> parent;

        protected string startToken;
        protected string endToken;
        
        protected DataInterpreter(DataInterpreter<T> parent, Dictionary<string, T> stringToDataDict, string startToken = "{{", string endToken = "}}")
        {
            this.parent = parent;
            this.stringToDataDict = stringToDataDict;

            // A null dictionary is only logged, and the constructor still completes.
            if (stringToDataDict == null)
            {
                Logger.LogError("stringToDataDict was null!");
            }

            this.startToken = startToken;
            this.endToken = endToken;
        }

        public virtual List<T> TryGetData(string inputString)
        {
            var retVal = new List<T>();
            if (inputString == null)
            {
                Logger.Log("inputString was null!");
                // Null input returns null rather than an empty list, so callers must handle both.
                return null;
            }
            
            var stringToDataList = FindAllKeys(inputString, startToken, endToken);

            foreach (var key in stringToDataList)
            {
                var found = TryGetDataFromString(key, out var result);
                // For reference types such as string, a key mapped to null counts as missing. For
                // value types such as Color, the null test is never true.
                if (!found || result == null)
                    throw new MissingFieldException("data was null with property: " + key);
                
                retVal.Add(result);
            }

            return retVal;
        }

        protected bool TryGetDataFromString(string propertyName, out T data)
        {
            data = default;
            if (propertyName == null)
                return false;
            
            // The local dictionary is checked first, so a key defined both here and in a parent
            // resolves to the local value.
            if (stringToDataDict.ContainsKey(propertyName))
            {
                data = stringToDataDict[propertyName];
                return true;
            }
            
            if (parent != null)
            {
                return parent.TryGetDataFromString(propertyName, out data);
            }

            return false;
        }

        /// <summary>
        /// For "a{{X}}b{{Y}}": "{{" is found at 1, so indexOffset becomes 3, and "}}" is found at 1
        /// in "X}}b{{Y}}". "X" is added and indexOffset becomes 6. The next pass adds "Y" from
        /// "b{{Y}}" and leaves the offset at 12, which ends the loop.
        /// </summary>
        protected List<string> FindAllKeys(string inputString, string startToken, string endToken)
        {
            var retVal = new List<string>();
            var indexOffset = 0;
            var searchString = inputString;

            while (indexOffset < inputString.Length)
            {
                searchString = inputString.Substring(indexOffset);
                var startIndex = searchString.IndexOf(startToken, StringComparison.Ordinal);

                if (startIndex == -1)
                {
                    break;
                }
                
                startIndex += startToken.Length;
                searchString = searchString.Substring(startIndex);
                indexOffset += startIndex;
                var endIndex = searchString.IndexOf(endToken, StringComparison.Ordinal);

                // An unterminated start token ends the scan. Keys found before it are kept.
                if (endIndex == -1)
                {
                    break;
                }
                // Key text is taken verbatim, spaces included, so "{{ X }}" looks up " X ".
                var foundText = searchString.Substring(0, endIndex);
                retVal.Add(foundText);

                indexOffset += (endIndex + endToken.Length);
            }

            return retVal;
        }
    }
}

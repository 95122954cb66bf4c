/*
 * Resolves a color from a token string such as "{{Accent}}", looking the key up in this
 * interpreter's dictionary and then its parent chain. Empty input returns the supplied default
 * without logging. A failed lookup logs the exception message and also returns the default.
 */
using System.Collections.Generic;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Reports.Modules.DataInterpreters
{
    public class ColorDataInterpreter : DataInterpreter<Color>
    {
        public ColorDataInterpreter(ColorDataInterpreter parent, Dictionary<string,Color> stringToDataDict, string startToken = "{{", string endToken = "}}") : base(parent, stringToDataDict, startToken, endToken)
        {
        }

        public Color TryGetColor(string inputString, Color defaultColor)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return defaultColor;
            }
            
            try
            {
                // Only the first token's color is returned. A string with no tokens yields an
                // empty list, so the index throws and the default is returned.
                return TryGetData(inputString)[0];
            }
            catch (System.Exception e)
            {
                Logger.Log(e.Message);
                return defaultColor;
            }
        }
    }
}

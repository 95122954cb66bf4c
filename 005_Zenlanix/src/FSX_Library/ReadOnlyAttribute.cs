// The inspector attribute that shows a serialized field without letting it be edited (TagLibrary); it has no effect at run time.
using System;
using UnityEngine;

namespace FSX_Library
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}

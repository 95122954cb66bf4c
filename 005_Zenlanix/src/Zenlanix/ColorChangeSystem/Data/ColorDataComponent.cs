/*
 * Serializable list of content-type and colour pairs, so Unity can store one page's colours in
 * inspector or asset data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.ColorChangeSystem.Data
{
    [Serializable]
    public class ColorDataComponent
    {
        public List<ColorDataElement> pageColorData;
    }
    
    [Serializable]
    public class ColorDataElement
    {
        public ContentTypes contentType;
        public Color colorPalette;
    }
}

/*
 * Bundles what a numpad panel receives with OnShowNumPadEvent: panel type, target input field,
 * offset and UI space.
 */
using UnityEngine;
using TMPro;

namespace Zenlanix.UiManagment.PageComponents
{
    public class NumPadData
    {
        public NumPadType NumPadType;
        public TMP_InputField InputField;
        public Vector3 Offset;
        public UiSpace UiSpace;
    }
}

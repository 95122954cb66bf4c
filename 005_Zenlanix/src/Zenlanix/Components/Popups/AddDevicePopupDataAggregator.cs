/*
 * Aggregator for the add-device popup that adds nothing to its base class.
 */
using Zenlanix.Base;
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class AddDevicePopupDataAggregator : DataAggregatorBase
    {
        public AddDevicePopupDataAggregator()
        {
        }
    }
}

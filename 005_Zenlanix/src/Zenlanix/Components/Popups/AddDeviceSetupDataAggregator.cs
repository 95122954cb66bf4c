/*
 * Declares an empty aggregator; all of its behavior comes from DataAggregatorBase.
 */
using Zenlanix.Base;

namespace Zenlanix.Components.Popups
{
    public class AddDeviceSetupDataAggregator : DataAggregatorBase
    { }
}

/*
 * Data aggregator for the no-license popup, which adds no members to its base.
 */
using Zenlanix.Base;

namespace Zenlanix.Components.Popups
{
    public class NoLicensePopupDataAggregator : DataAggregatorBase
    {
        public NoLicensePopupDataAggregator()
        {
            
        }
    }
}

/*
 * A DataAggregatorBase subclass that adds no members; MainMenuInstaller binds it as a single
 * non-lazy instance.
 */
using Zenlanix;
using Zenlanix.Base;

namespace Zenlanix.Components.Popups
{
    public class MainMenuDataAggregator : DataAggregatorBase
    {
        
    }
}

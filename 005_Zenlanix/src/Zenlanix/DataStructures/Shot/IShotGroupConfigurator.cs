/*
 * Reads and writes a configuration, without the group conversions or edit callback of
 * IShotGroupConfiguration.
 */
using Zenlanix.Components.TargetPractice;
using Zenlanix.DataStructures.Model;

namespace Zenlanix.DataStructures.Shot
{
    public interface IShotGroupConfigurator
    {
        ShotGroupConfiguration.Configuration GetConfiguration();

        void SetConfiguration(ShotGroupConfiguration.Configuration configuration);
    }
}

/*
 * Simulates a given number of shots from a RandomizerShot, stops the simulation, or selects the
 * SDK.
 */
using Zenlanix.Tools.ShotSimulator;

namespace Zenlanix.Components.Popups
{
    public interface IShotSimActionHandler
    {
        void SimulateShots(int shotCount, RandomizerShot shot);
        void StopShotSimulation();
        void OnSdkSelected();
    }
}

// The base of the scene's composition root (FSXProInitializer). Its Awake makes the device SDK facade and registers the core services; each frame it ticks the core Updater.
using UnityEngine;
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Registers the device-level services before the derived initializer builds the app services
    /// on top of them.
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        protected SDKFacade SDKFacade { get; private set; }

        protected virtual void Awake()
        {
            SDKFacade = new SDKFacade();

            CoreServiceLocator.Instance = new CoreServiceLocator
            {
                SDKDataSource = SDKFacade,
                DeviceEvents = SDKFacade,
                HitZoneDataProcessor = new HitZoneDataProcessor(SDKFacade),
                ShotProcessingSystem = new ShotProcessingSystem()
            };
        }

        protected virtual void Update()
        {
            CoreServiceLocator.Instance?.Updater.Tick();
        }
    }
}

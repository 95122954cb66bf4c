/*
 * Groups the app's shared services behind one interface, each as a read-write property, so
 * consumers reach their collaborators through a single locator object. There are eighteen
 * properties. Because each one has a setter, an implementation can be populated one service at a
 * time. Callers then see whatever instance was last assigned to that property.
 */
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.Components.TargetPractice;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Components;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Model;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Networking;
using Zenlanix.PLM.Features;
using Zenlanix.PLM.Subscription;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.SDK;
using Zenlanix.Settings;
using Zenlanix.Utilities;
using Zenlanix.Tags;
using Zenlanix.UnitDisplay;
using Zenlanix.Workflow;
using DeviceConnections;
using UnityEngine;

public interface IServiceLocator
{
    IDeviceConnectionHandler DeviceConnectionHandler { get; set; }
    DataManager DataManager { get; set; }
    IComparisonSystem ComparisonSystem { get; set; }
    IShotGroupConfiguration ShotGroupConfiguration { get; set; }
    LanguageDataModel LangugageDataModel { get; set; }
    UnitDisplaySettings UnitDisplaySettings { get; set; }
    ViewDataFactory ViewDataFactory { get; set; }
    SaveLibrary SaveLibrary { get; set; }
    DeviceMainComponent DeviceMainComponent { get; set; }
    IColorThemeController ColorChangeController { get; set; }
    SessionCoordinatorLoadingController SessionCoordinatorLoadingController { get; set; }
    INetworkManager NetworkManager { get; set; }
    TargetModeManager TargetModeManager { get; set; }
    AppWorkflowManager AppWorkflowManager { get; set; }
    IFeatureLockingController FeatureLockingController { get; set; }
    ISubscriptionManager SubscriptionManager { get; set; }
    ISfeActionHandler SfeActionHandler { get; set; }
    IRecommendedClubStateActionHandler RecommendedClubStateActionHandler { get; set; }
}

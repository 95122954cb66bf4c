/*
 * Chooses the device connector at Awake: a mock when _debugConnector is set, otherwise a real
 * DeviceConnector given the injected analytics. In both cases it then exposes the service
 * locator's connector. Start fires the auto-connect-on-start task without awaiting it and raises
 * the spinner-state event through a coroutine that waits on _asyncEnded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using UnityEngine;
using DeviceConnections;
using DataSystem;
using SegmentAnalytics;
using Zenject;
using Zenlanix.EventSystem;

public class ConnectorUsingSlotsProvider : ConnectorProvider
{
    [SerializeField] 
    private AutoConnectProvider _autoConnectorProvider;
    
    [SerializeField]
    private bool _debugConnector;

    private bool _asyncEnded;
    private DataSystemFacade _dataSystemFacade;
    private IGenericSessionDataSource _sessionDataSource;
    
    private AnalyticsCoordinator _analyticsCoordinator;

    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource, AnalyticsCoordinator analyticsCoordinator)
    {
        _dataSystemFacade = dataSystemFacade;
        _sessionDataSource = sessionDataSource;
        _analyticsCoordinator = analyticsCoordinator;
    }

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        if (_debugConnector)
        {
            new MockEditorConnector(() => DeviceSearchResults, () => SearchTime);
        }
        else
        {
            new DeviceConnector(_analyticsCoordinator).Initialize();
        }
        // The object built above is not kept, and the as cast leaves Connector null if the
        // locator's connector is not a SearchConnector.
        Connector = ServiceLocator.Instance.DeviceMainComponent.Connector as SearchConnector;
    }

    private void Start()
    {
        StartCoroutine(SpinnerStateCoroutine());
        // The catch only sees exceptions thrown while starting the call; faults of the returned
        // task are logged by the continuation.
        try
        {
            _autoConnectorProvider.AutoConnector.AutoConnectOnStartAsync().ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Zenlanix.Tools.Logger.LogError(task.Exception.Message, Zenlanix.Tools.Logger.LogPrefixEnum.Settings);
                }
            });
        }
        catch (Exception e)
        {
            Zenlanix.Tools.Logger.Log(e.Message);
        }

        // This is set right after the task starts, not when it ends, so the coroutine's loop exits
        // on the next frame and the spinner event fires then.
        _asyncEnded = true;
    }

    private IEnumerator SpinnerStateCoroutine()
    {
        while (!_asyncEnded)
        {
            yield return null;
        }
        
        Zenlanix.EventSystem.EventManager.Instance.Invoke<OnSetSpinnerState>();
    }

}

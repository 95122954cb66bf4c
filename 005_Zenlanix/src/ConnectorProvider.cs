/*
 * Exposes a device connector, built in Awake as a mock fed by the inspector search results and
 * search time.
 */
using System.Collections.Generic;
using UnityEngine;
using DeviceConnections;

public class ConnectorProvider : MonoBehaviour
{
    [SerializeField]
    public List<DeviceSearchResult> DeviceSearchResults;

    [SerializeField]
    public int SearchTime;

    public IDeviceConnector Connector { get; internal set; }

    private void Awake()
    {
        // The lambdas read the fields each time they are called, not once at Awake.
        Connector = new MockEditorConnector(() => DeviceSearchResults, () => SearchTime);
    }
}

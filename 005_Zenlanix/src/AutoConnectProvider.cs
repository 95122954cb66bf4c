/*
 * Unity component that holds an IAutoConnector for other scripts to read.
 */
using UnityEngine;


using DeviceConnections;

public class AutoConnectProvider : MonoBehaviour
{
    public IAutoConnector AutoConnector;
}

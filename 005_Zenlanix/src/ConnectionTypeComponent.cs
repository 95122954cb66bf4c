/*
 * Exposes a ConnectionType chosen in the inspector through a read-only property that other
 * components can query.
 */
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;

public class ConnectionTypeComponent : MonoBehaviour
{
    [SerializeField]
    private ConnectionType ConnectionType;
    
    public ConnectionType GetConnectionType
    {
        get
        {
            return ConnectionType;
        }
    }
}

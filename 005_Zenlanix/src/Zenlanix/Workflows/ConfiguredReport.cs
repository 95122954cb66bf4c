/*
 * Defines a report asset that can be created from the asset menu and declares no fields of its
 * own.
 */
using UnityEngine;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "ConfiguredReport-", menuName = "Zenlanix/Workflows/ConfiguredReport")]
    public class ConfiguredReport : ScriptableObject
    {
        
    }
}

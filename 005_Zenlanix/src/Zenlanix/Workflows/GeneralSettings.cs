/*
 * Defines a settings asset type with no fields or members of its own.
 */
using UnityEngine;

namespace Zenlanix.Workflows
{
    public class GeneralSettings : ScriptableObject
    {
    }
}

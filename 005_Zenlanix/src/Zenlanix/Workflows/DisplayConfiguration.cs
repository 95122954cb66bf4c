/*
 * Holds an inspector-assigned array of Template assets and exposes no members to read it.
 */
using UnityEngine;

namespace Zenlanix.Workflows
{
    public class DisplayConfiguration : ScriptableObject
    {
        [SerializeField]
        private Template[] templates = null;
    }
}

/*
 * An empty MonoBehaviour, so attaching it to a GameObject adds no behaviour.
 */
using UnityEngine;
using Assets.Scripts.Data.PerformanceFittingData;
using Assets.Scripts.Zenlanix.PerformanceFitting;

namespace Com.AllSkyFree
{
	public class AllSkyFreeMenu : MonoBehaviour
	{
	}
}

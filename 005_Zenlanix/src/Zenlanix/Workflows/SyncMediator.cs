/*
 * Links a set of synchronizable objects so that when one raises OnUnsynchronized, every other
 * member copies its state from it. The list constructor takes the ISynchronizable from each
 * GameObject and subscribes HandleSync to each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Workflows
{
	public class SyncMediator
	{
		protected List<ISynchronizable> syncComponents = new List<ISynchronizable>();

		public SyncMediator()
		{
		}

		public SyncMediator(List<GameObject> synchronizables)
		{
			for (int i = 0; i < synchronizables.Count; i++)
			{
				syncComponents.Add(synchronizables[i].GetComponent<ISynchronizable>());
			}

			for (int i = 0; i < syncComponents.Count; i++)
			{
				ISynchronizable syncComponent = syncComponents[i];
				syncComponent.OnUnsynchronized += HandleSync;
			}
		}

		protected void HandleSync(ISynchronizable syncFrom)
		{
			for (int i = 0; i < syncComponents.Count; i++)
			{
				// The source is skipped so it does not sync onto itself.
				if (syncComponents[i] != syncFrom)
				{
					syncComponents[i].Synchronize(syncFrom);
				}
			}
		}
	}
}

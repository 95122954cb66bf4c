/*
 * Pairs batches of toggles between the first two synchronizable components it was given. The
 * constructor registers each component and subscribes HandleSync to its OnUnsynchronized event.
 * AddToggleBatch holds the first batch it receives. On the second call it hands both batches to
 * DynamicBatchSync, which adds them to the two components, activates their dynamic sync and clears
 * their dynamic lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows
{
    public class DynamicSyncMediator : SyncMediator
    {
        private List<Toggle> cachedToggles = null;
        private int screensToSync = 2;

        public DynamicSyncMediator(List<SyncEventsComponent> synchronizables)
        {
            for (int i = 0; i < synchronizables.Count; i++)
            {
                // Each SyncEventsComponent is stored through its ISynchronizable component.
                syncComponents.Add(synchronizables[i].GetComponent<ISynchronizable>());
            }

            for (int i = 0; i < syncComponents.Count; i++)
            {
                ISynchronizable synchronizable = syncComponents[i];
                synchronizable.OnUnsynchronized += HandleSync;
            }
        }

        public void AddToggleBatch(List<Toggle> batch)
        {
            // Batches arrive in pairs: the first is cached, the second is synced against it, and
            // then the cache is emptied, so a third call starts a new pair.
            if (cachedToggles == null)
            {
                cachedToggles = batch;
                return;
            }
               

            // The newer batch goes to the first component and the cached batch goes to the second.
            DynamicBatchSync(batch, cachedToggles);
            cachedToggles = null;
        }

        public void DynamicBatchSync<T>(List<T> thisBatch, List<T> thatBatch)
        {
            // With fewer than two components, or if either of the first two is not a
            // SyncEventsComponent, nothing happens.
            if (syncComponents.Count > 1)
            {
                SyncEventsComponent thisSync = syncComponents[0] as SyncEventsComponent;
                SyncEventsComponent thatSync = syncComponents[1] as SyncEventsComponent;

                if (thisSync && thatSync)
                {
                    // Only toggle batches are added; for other element types the components are
                    // still activated and their lists cleared.
                    if (typeof(T) == typeof(Toggle))
                    {
                        List<Toggle> toggles = thisBatch as List<Toggle>;
                        List<Toggle> otherToggles = thatBatch as List<Toggle>;

                        toggles.ForEach(toggle => thisSync.AddToggle(toggle, false));
                        otherToggles.ForEach(toggle => thatSync.AddToggle(toggle, false));
                    }

                    thisSync.ActivateDynamicSync(false);
                    thatSync.ActivateDynamicSync(false);

                    thisSync.ClearDynamicLists();
                    thatSync.ClearDynamicLists();
                }
            }
        }
    }
}

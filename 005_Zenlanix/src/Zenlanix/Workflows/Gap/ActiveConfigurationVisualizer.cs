/*
 * Shows gapping progress as text and as rows of pooled dot nodes, and passes each taken shot to
 * the shared ActiveConfiguration. On Awake the primary copy (IsMirror false) fills its pools and
 * starts the session, while mirror copies only redraw from the same asset. Each
 * DataManager.OnShotTaken event advances the session on the primary copy and redraws every copy. A
 * redraw grows or shrinks the node lists to the configured counts, resets every node to white and
 * paints the first N black, where N is the number of shots left.
 */
using System.Collections.Generic;
using Zenlanix.Extensions;
using Zenlanix.Pooling;
using Zenlanix.ShotProcessing;
using DataSystem;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zenlanix.Workflows.Gap
{
    public class ActiveConfigurationVisualizer : MonoBehaviour, IMirroring
    {
        [SerializeField]
        private ActiveConfiguration activeConfiguration;

        [SerializeField]
        private Configuration configuration;
        
        [SerializeField]
        private ObjectPoolingController poolTotalShotNodes;
        
        [SerializeField]
        private ObjectPoolingController poolCurrentShotNodes;
        
        [SerializeField]
        private Transform currentShotsParent;
    	
        [SerializeField]
        private Transform totalShotsParent;

        [SerializeField]
        private TMP_Text[] textFields;

        public bool IsMirror { get; set; }

        /// <summary>
        /// Nodes currently taken out of each pool; their counts are compared with the target counts
        /// on every redraw.
        /// </summary>
        private List<IPoolable> poolableTotalShotNodes = new List<IPoolable>();
        private List<IPoolable> poolableCurrentShotNodes = new List<IPoolable>();
        
        private DataSystemFacade _dataSystemFacade;

        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }
        
        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled copy stops reacting to shots.
            DataManager.OnShotTaken += HandleOnShotTaken;
        }

        private void OnDisable()
        {
            DataManager.OnShotTaken -= HandleOnShotTaken;
        }

        private void Awake()
        {
            // Only the primary copy starts the session, so the shared progress is reset once
            // rather than once per display.
            if (!IsMirror)
            {
                poolTotalShotNodes.InitializePool();
                poolCurrentShotNodes.InitializePool();
                activeConfiguration.Initialize(configuration, _dataSystemFacade);
            }
            DisplayConfiguration();
        }

        private void HandleOnShotTaken(IShot obj)
        {
            // Only the primary copy decrements, so a shot is counted once however many copies show
            // it.
            if(!IsMirror)
                activeConfiguration.HandleOnShotTaken();
            DisplayConfiguration();
        }

        private void DisplayConfiguration()
        {
            // textFields needs at least three entries, in this order: active-club shots, total
            // shots, club name.
            textFields[0].text = activeConfiguration.GetCurrentShotsString();
            textFields[1].text = activeConfiguration.GetTotalShotsString();
            textFields[2].text = activeConfiguration.GetActiveClubName();
            
            // The target minus the held count decides the change; e.g. 5 shots per club with 3
            // nodes held asks the pool for 2 more, and with 7 held returns 2.
            PopulatePool(activeConfiguration.Configuration.ShotsPerClub - poolableCurrentShotNodes.Count, poolCurrentShotNodes, poolableCurrentShotNodes);
            PopulatePool(activeConfiguration.Configuration.GetTotalShots - poolableTotalShotNodes.Count, poolTotalShotNodes, poolableTotalShotNodes);

            SetNodeColors(poolableCurrentShotNodes, activeConfiguration.GetCurrentShotsInt(), currentShotsParent);
            SetNodeColors(poolableTotalShotNodes, activeConfiguration.GetTotalShotsInt(), totalShotsParent);
        }

        private void SetNodeColors(List<IPoolable> poolables, int amount, Transform poolParent)
        {
            // Every held node is reparented, rescaled, activated and reset to white before any is
            // marked.
            for (int i = 0; i < poolables.Count; i++)
            {
                if (poolables[i] != null)
                {
                    poolables[i].GetTransform().SetParent(poolParent);
                    poolables[i].GetTransform().SetDefaultScale();
                    poolables[i].InitializePooledObject(true);
                    poolables[i].GetTransform().GetComponent<ShotNodeComponent>()
                        .SetImageColor(Color.white);
                }
            }
            // The first amount nodes turn black, one per shot left; e.g. 10 nodes with 4 left give
            // 4 black and 6 white.
            for (int i = 0; i <= amount - 1; i++)
            {
                if (poolables[i] != null)
                {
                    poolables[i].GetTransform().GetComponent<ShotNodeComponent>()
                        .SetImageColor(Color.black);
                }
            }
        }

        private void PopulatePool(int amountNeeded, ObjectPoolingController pool, List<IPoolable> poolables)
        {
            if (amountNeeded > 0)
            {
                List<IPoolable> poolablesToAdd = pool.GetPoolables(amountNeeded);
                for (int i = 0; i < poolablesToAdd.Count; i++)
                {
                    poolables.Add(poolablesToAdd[i]);
                }
            }
            else if (amountNeeded < 0)
            {
                int i = 0;
                int index = poolables.Count - 1;

                // amountNeeded is negative here, so i counts down from 0 and the loop runs
                // -amountNeeded times, returning nodes from the end of the list.
                for (; i > amountNeeded; i--)
                {
                    pool.AddPoolable(poolables[index]);
                    poolables.RemoveAt(index);
                    index--;
                }
            }
        }
    }
}

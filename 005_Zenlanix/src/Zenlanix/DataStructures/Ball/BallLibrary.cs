// The asset listing the balls of the ball picker.
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.DataStructures.Ball
{
    [CreateAssetMenu(fileName = "BallLibrary-", menuName = "Zenlanix/DataStructures/BallLibrary")]
    public class BallLibrary : ScriptableObject
    {
        [SerializeField] private List<BallSO> ballTypes = new List<BallSO>();

        public List<BallSO> GetBallTypes => ballTypes;

        /// <summary>
        /// The balls are set on the asset, so there is nothing to build.
        /// </summary>
        public void Initialize()
        {
        }
    }
}

// Asset holding one ball of the ball picker.
using UnityEngine;

namespace Zenlanix.DataStructures.Ball
{
    [CreateAssetMenu(fileName = "BallSO-", menuName = "Zenlanix/DataStructures/Ball")]
    public class BallSO : ScriptableObject
    {
        [SerializeField] private Ball ball = new Ball();

        public Ball Ball => ball;
    }
}

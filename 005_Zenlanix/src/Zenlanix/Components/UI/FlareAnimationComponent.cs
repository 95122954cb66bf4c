/*
 * Loops a flare effect. A timer wraps to zero every interval, and each frame the normalised time
 * t/interval drives the alpha of every child image through one curve and this transform's uniform
 * scale through another.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Components.UI
{
    public class FlareAnimationComponent : MonoBehaviour
    {
        [SerializeField]
        private Image[] childImages;
        [SerializeField]
        private AnimationCurve transparencyCurve;
        [SerializeField]
        private AnimationCurve sizeCurve;
        [SerializeField]
        private float interval;

        private float t;

        private void OnEnable()
        {
            // Restarts the cycle each time the component is enabled.
            t = 0;
        }

        private void Update()
        {
            t += Time.deltaTime;
            // Wraps by resetting rather than subtracting, so any overshoot is dropped; e.g. with
            // interval 1, t 0.98 plus a 0.05 frame gives 0, not 0.03.
            if (t >= interval)
            {
                t = 0f;
            }

            foreach (Image img in childImages)
            {
                Graphic graphic = img as Graphic;
                Color color = graphic.color;
                // Only alpha changes, and each image keeps its RGB.
                color.a = transparencyCurve.Evaluate(t / interval);
                graphic.color = color;
            }

            transform.localScale = Vector3.one * sizeCurve.Evaluate(t / interval);
        }
    }
}

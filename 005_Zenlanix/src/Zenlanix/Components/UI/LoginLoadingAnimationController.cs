/*
 * Animates a loading image by looping a timer over a fixed interval. Each frame, the normalized
 * time drives the image's rotation and its fill through two curves.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Zenlanix.Components.UI
{
    public class LoginLoadingAnimationController : MonoBehaviour
    {
        [Header("Values")]
        [SerializeField]
        private float interval;

        [SerializeField]
        private AnimationCurve rotationCurve;

        [SerializeField]
        private AnimationCurve fillCurve;

        [Header("References")]
        [SerializeField]
        private Image loadingImage;

        public float t;

        void OnEnable()
        {
            t = 0f;
        }
        void Update()
        {
            t += Time.deltaTime;
            // The timer wraps to 0 on reaching interval, so x stays in [0, 1). For example, with
            // an interval of 2 and t of 0.5, x is 0.25.
            if (t >= interval) t = 0f;

            var x = t / interval;
            // The curve value scales a full turn, and the negative sign makes the image spin
            // clockwise.
            loadingImage.transform.localEulerAngles = new Vector3(0, 0, -1f * rotationCurve.Evaluate(x) * 360f);
            // The fill is inverted, so a curve value of 0 shows the image fully filled.
            loadingImage.fillAmount = 1 - fillCurve.Evaluate(x);
        }
    }
}

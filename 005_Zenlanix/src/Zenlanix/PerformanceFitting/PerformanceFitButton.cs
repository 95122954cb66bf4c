/*
 * Abstract base whose subclasses implement ProceedToNextPanel to advance the questionnaire.
 */
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    public abstract class PerformanceFitButton : MonoBehaviour
    {
        protected abstract void ProceedToNextPanel();
    }
}

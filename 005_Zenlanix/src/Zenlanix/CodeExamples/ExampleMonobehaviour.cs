/*
 * A Unity component that provides an initialize step, a per-frame tick and the example interface,
 * where both initialization and the OnSomeThing event lead to SomeCalculation.
 */
using Zenlanix.Tools;
using System;
using UnityEngine;

namespace Zenlanix.CodeExamples
{
    public class ExampleMonobehaviour : MonoBehaviour, IInitializable, ITickable, IExample
    {
        public void InitializeAsync()
        {
            SomeCalculation();
        }

        public void Tick()
        {
        }

        public Action OnSomeThing { get; set; }

        [SerializeField] string someName;
        [SerializeField] int someInt;

        public int ImportantInt { get; private set; }
        public object ImportantObject { get; private set; }

        private void HandleOnSomeThing()
        {
            SomeCalculation();
        }

        public void TriggerOnSomeThing()
        {
            OnSomeThing?.Invoke();
        }

        private void SomeCalculation()
        {
        }

        private void OnEnable()
        {
            // The handler is subscribed only while the component is enabled, so TriggerOnSomeThing
            // reaches HandleOnSomeThing only on an enabled object, and OnDisable removes it so
            // repeated enable cycles add no duplicates.
            OnSomeThing += HandleOnSomeThing;
        }

        private void OnDisable()
        {
            OnSomeThing -= HandleOnSomeThing;
        }
    }
}

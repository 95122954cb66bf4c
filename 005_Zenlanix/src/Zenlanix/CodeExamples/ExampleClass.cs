/*
 * Multiplies an integer from one dependency by a fixed factor and reports the product through a
 * callback, while DoSomething forwards straight to the other dependency. DoSomethingElse reads
 * ImportantInt, DoCalculation multiplies it, and OnConverted receives the result if a listener is
 * attached.
 */
using System;

namespace Zenlanix.CodeExamples
{
    public class ExampleClass
    {
        // Examples of coding style

        public ExampleClass(IExample example, IExample someOtherDependency)
        {
            this.example = example;
            dependency = someOtherDependency;
        }

        private IExample example;
        private IExample dependency;
        private const int convertTo = 3;

        public Action<int> OnConverted;

        public void DoSomething()
        {
            example.TriggerOnSomeThing();
        }

        public void DoSomethingElse()
        {
            DoCalculation(dependency.ImportantInt);
        }

        private void TriggerOnConverted(int convertedInt)
        {
            OnConverted?.Invoke(convertedInt);
        }

        private void DoCalculation(int someInt)
        {
            // For example, an ImportantInt of 4 becomes 12.
            int result = someInt * convertTo;

            TriggerOnConverted(result);
        }
    }
}

/*
 * Sample interface that pairs an Action property with a method that raises it, plus two read-only
 * values.
 */
using System;

namespace Zenlanix.CodeExamples
{
    public interface IExample
    {
        Action OnSomeThing { get; set; }   
        int ImportantInt { get; }
        object ImportantObject { get; }

        void TriggerOnSomeThing();
    }
}

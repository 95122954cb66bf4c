/*
 * Defines a controller that moves a sub-workflow between states: to a default state, forward,
 * back, or to a state given by type. It can also test for a state, cancel the flow or finish it.
 */
using System;
using Sessions;

namespace Assets.Scripts.Zenlanix.Workflow
{
    public interface ISubWorkflowController
    {
        void SetDefaultState();

        void SetNextState();

        void SetPreviousState();

        /// <summary>
        /// CheckState takes the state as a generic type argument, while CheckStateExists takes a
        /// runtime Type.
        /// </summary>
        bool CheckState<T>();

        bool CheckStateExists(Type type);

        void SetState<T>();

        void CancelFlow();

        void FinishFlow();
    }
}

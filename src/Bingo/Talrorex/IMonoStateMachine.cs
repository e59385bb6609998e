/*
 * A state machine that is also a state, so machines can nest. States are pushed, changed or
 * popped, either as objects or by name.
 */
using UnityEngine;

namespace Bingo.Talrorex
{
    public interface IMonoStateMachine : IMonoState
    {
        IMonoState currentMonoState { get; }

        void Push(IMonoState ms);
        void Change(IMonoState ms);
        void Push(string msName);
        void Change(string msName);

        void Pop();
    }
}

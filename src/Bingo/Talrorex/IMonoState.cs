/*
 * Contract for a stack-managed state that wraps an IState. OnPush and OnChange each return the
 * IState to run, OnPop goes with removal, and the rest are lifecycle hooks.
 */
namespace Bingo.Talrorex
{
    public interface IMonoState
    {
        IState state { get; }
        IMonoStateMachine monoParent { get; set; }

        IState OnPush();
        IState OnChange();
        void OnPop();
        
        void OnMonoStateEnter();
        void OnMonoStateSuspend();
        void OnMonoStateResume();
        void OnMonoStateUpdate();
        void OnMonoStateExit(bool forced);
    }
    
    
}

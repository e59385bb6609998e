/*
 * Contract for a nestable state with enter, suspend, resume, update and exit hooks. Each hook can
 * also be set as an Action callback, and exit is told whether it was forced.
 */
using System;

namespace Bingo {
    public interface IState {
	    Action onEnter { get; set; }
	    Action onSuspend { get; set; }
	    Action onResume { get; set; }
	    Action onUpdate { get; set; }
	    Action<bool> onExit { get; set; }

	    bool isActive{get;set;}
        string name { get; }
	    IState parent { get; set; }

        void OnStateEnter();
	    void OnStateSuspend ();
	    void OnStateResume ();
	    void OnStateUpdate ();
	    void OnStateExit (bool forced);
    }
}

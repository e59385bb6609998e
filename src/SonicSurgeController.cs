/*
 * Application-level controller for SonicSurge. It gets the game state machine controller by
 * injection, and its game-over handler only logs.
 */
using UnityEngine;
using Bingo;

public class SonicSurgeController : Controller<SonicSurge>
{
    [Inject]
    public GameStateMachineController gameStateMachineController { get; private set; }

    private void Start()
    {}

    private void OnGameOver(params object[] args)
    {
        Debug.Log("Game Over");
    }
}

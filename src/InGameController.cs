/*
 * Passes in-game HUD updates straight through to the view: distance, the running score, the panel
 * tilt and power-up countdowns each go to the view method of the same purpose.
 */
using UnityEngine;
using Bingo;

public class InGameController : Controller<SonicSurge, Model, InGameView>
{

	public void Initialize()
    {
        view.Initialize();
    }


    public void SetDistance(float distance)
    {
        view.SetDistance(distance);
    }

    public void SetScore(float score)
    {
        view.SetScore(score);
    }

    /// <summary>
    /// Only the rotation reaches the view; status is accepted but not passed on.
    /// </summary>
    public void SetIngameRotation(float rotation, int status)
    {
        view.RotateInGamePanel(rotation);
    }

    public void ShowPowerupInfo(string powerupType, float duration)
    {
        view.ShowPowerupInfo(powerupType, duration);
    }
}

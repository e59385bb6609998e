/*
 * Passes fade, blink and movie-line requests straight to its LoadingView.
 */
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : StateController<StateModel, LoadingView>
{
	private void Start()
	{
	}

	public void Fade(float alphaValue, float time, Color imgColor, TweenCallback callback = null)
	{
		view.Fade(alphaValue, time, imgColor, callback);
	}

	public void Blink(float inTime = 0.1f, float outTime = 0.5f)
	{
		view.Blink(inTime, outTime);
	}

	public void HideMovieLine(float time = 1f)
	{
		view.HideMovieLine(time);
	}

	public void ShowMovieLine(float time)
	{
		view.ShowMovieLine(time);
	}
}

/*
 * Turns calls from other states into calls on its IntroView. It holds no state of its own, so the
 * order in which those states call it is the order the intro animations run.
 */
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class IntroController : StateController<StateModel, IntroView>
{
	public override void Awake()
	{
		base.Awake();
	}

	public void Initialize()
	{
		view.Initialize();
	}

	public void AnimatePreIntro(TweenCallback callback)
	{
		view.AnimatePreIntro(callback);
	}

	public void AnimateIntro2(TweenCallback callback)
	{
		view.AnimateIntro2(callback);
	}

	public void DisplaySectorIntro(int sector, float distance)
	{
		view.DisplaySectorIntro(sector, distance);
	}

	public void SetIntroSectorText(int sector, float distance)
	{
		view.SetIntroSectorText(sector, distance);
	}

	public void HideMovieLine()
	{
		view.HideMovieLine();
	}

	/// <summary>
	/// Uses a fixed one-second slide; the view's own default is also one second.
	/// </summary>
	public void ShowMovieLine()
	{
		view.ShowMovieLine(1f);
	}
}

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
		base.view.Initialize();
	}

	public void AnimatePreIntro(TweenCallback callback)
	{
		base.view.AnimatePreIntro(callback);
	}

	public void AnimateIntro2(TweenCallback callback)
	{
		base.view.AnimateIntro2(callback);
	}

	public void DisplaySectorIntro(int sector, float distance)
	{
		base.view.DisplaySectorIntro(sector, distance);
	}

	public void SetIntroSectorText(int sector, float distance)
	{
		base.view.SetIntroSectorText(sector, distance);
	}

	public void HideMovieLine()
	{
		base.view.HideMovieLine();
	}

	public void ShowMovieLine()
	{
		base.view.ShowMovieLine(1f);
	}
}

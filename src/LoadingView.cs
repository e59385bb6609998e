/*
 * Drives the loading overlay: a full-screen image that fades or blinks, plus two movie lines that
 * slide to the centre and back. The canvas starts disabled and is enabled by each public call;
 * only HideMovieLine disables it again, when its tween ends. Separate fields hold the fade, blink,
 * hide and show sequences, so each call can kill its own earlier run.
 */
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : StateView
{
	private const string stringMovieLineTop = "MovieLineTop";

	private const string stringMovieLineBottom = "MovieLineBottom";

	private const string stringOverlay = "LoadingOverlay";

	public Image imgMovieLineTop;

	public Image imgMovieLineBottom;

	public Image imgOverlay;

	/// <summary>
	/// The rest positions captured in Awake; hiding returns the lines here, and Fade and
	/// ShowMovieLine use them too.
	/// </summary>
	private Vector2 topLinePos;

	private Vector2 bottomLinePos;

	private Sequence blinkSeq;

	private Sequence fadeSeq;

	private Sequence hide;

	private Sequence show;

	private Canvas canvas;

	public override void Awake()
	{
		base.Awake();
		imgMovieLineTop = images[stringMovieLineTop];
		imgMovieLineBottom = images[stringMovieLineBottom];
		imgOverlay = images[stringOverlay];
		topLinePos = imgMovieLineTop.rectTransform.anchoredPosition;
		bottomLinePos = imgMovieLineBottom.rectTransform.anchoredPosition;
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
	}

	private void Start()
	{
	}

	public void Fade(float alphaValue, float time, Color imgColor, TweenCallback callback = null)
	{
		canvas.enabled = true;
		// Killing the hide sequence stops a pending HideMovieLine from disabling the canvas during
		// this fade.
		fadeSeq.Kill();
		hide.Kill();
		float delay = ((alphaValue != 0f) ? 0f : 0.3f);
		Vector2 lineTarget = ((alphaValue != 0f) ? Vector2.zero : topLinePos);
		// Sets a global DOTween default, so tweens created after this point also run while
		// Time.timeScale is 0.
		DOTween.defaultTimeScaleIndependent = true;
		imgOverlay.raycastTarget = true;
		// With no callback, DisableRaycast runs at the end, so the overlay stops blocking input
		// once the fade is done.
		callback = ((callback == null) ? new TweenCallback(DisableRaycast) : callback);
		fadeSeq = DOTween.Sequence();
		// Fade out: the given colour is applied at its own alpha, faded to 0, and after 1 s the
		// callback runs; the raycast block is lifted as soon as the fade starts.
		if (alphaValue == 0f)
		{
			Debug.LogWarning("faaade");
			imgOverlay.color = imgColor;
			fadeSeq.Append(imgOverlay.DOFade(alphaValue, time)).AppendInterval(1f).AppendCallback(callback)
				.OnStart(DisableRaycast)
				.OnComplete(delegate
				{
					HideMovieLine();
				});
			return;
		}
		// Fade in: the overlay starts transparent in the given colour. The lines close over 0.3 s
		// while the alpha rises, for example 0 to 1 over time, then the callback runs 0.5 s later.
		imgColor.a = 0f;
		imgOverlay.color = imgColor;
		fadeSeq.Append(imgMovieLineTop.rectTransform.DOAnchorPos(lineTarget, 0.3f)).Join(imgMovieLineBottom.rectTransform.DOAnchorPos(-lineTarget, 0.3f)).Join(imgOverlay.DOFade(alphaValue, time).SetDelay(delay))
			.AppendInterval(0.5f)
			.AppendCallback(callback);
	}

	public void HideMovieLine(float time = 1f)
	{
		canvas.enabled = true;
		hide.Kill();
		hide = DOTween.Sequence();
		// After the lines return, the raycast block is lifted and the canvas is disabled, hiding
		// the whole loading view.
		hide.Append(imgMovieLineTop.rectTransform.DOAnchorPos(topLinePos, time)).Join(imgMovieLineBottom.rectTransform.DOAnchorPos(bottomLinePos, time)).AppendCallback(DisableRaycast)
			.OnComplete(delegate
			{
				canvas.enabled = false;
			});
	}

	public void ShowMovieLine(float time)
	{
		show.Kill();
		// Lines snap to rest first, so each show always slides in from the same place.
		imgMovieLineTop.rectTransform.anchoredPosition = topLinePos;
		imgMovieLineBottom.rectTransform.anchoredPosition = bottomLinePos;
		canvas.enabled = true;
		show = DOTween.Sequence();
		show.Append(imgMovieLineTop.rectTransform.DOAnchorPos(Vector3.zero, time)).Join(imgMovieLineBottom.rectTransform.DOAnchorPos(Vector3.zero, time));
	}

	private void DisableRaycast()
	{
		imgOverlay.raycastTarget = false;
	}

	public void Blink(float inTime = 0.1f, float outTime = 0.5f)
	{
		canvas.enabled = true;
		// Completing the previous blink jumps it to its end (alpha 0) before the new one starts.
		// For example, the defaults give 0.1 s up to 1 and 0.5 s back to 0.
		blinkSeq.Kill(complete: true);
		blinkSeq = DOTween.Sequence();
		blinkSeq.Append(imgOverlay.DOFade(1f, inTime)).Append(imgOverlay.DOFade(0f, outTime));
	}

	private void BlinkComplete()
	{
		imgOverlay.DOFade(0f, 0.5f).SetDelay(0f);
	}
}

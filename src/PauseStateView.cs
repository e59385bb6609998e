/*
 * Presents the pause screen. Awake caches the text fields, loads quote strings from a Resources
 * text asset and hides the panel. OnEnter blurs and freezes the scene, fades the panel in and
 * shows a quote, and OnExit removes the blur. StartCountDown plays a 3-2-1 tween sequence with
 * matching sounds, then calls back into the controller. The shared seq field holds whichever
 * sequence was started last, so OnEnter and OnExit can kill it.
 */
using Bingo;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class PauseStateView : Bingo.Talrorex.StateView
{
    #region Inspector and Private Field

    private const string stringCountText = "TextCountDown";
    private const string stringTxtContinue = "TextTapContinue";
    private const string stringRandomQuotes = "TextRandomQuotes";

    /// <summary>
    /// _canvasGroup is on this object and is toggled by SetActive. canvasGroup is found lazily
    /// under the first child and faded for the panel content.
    /// </summary>
    private CanvasGroup _canvasGroup;
    private CanvasGroup canvasGroup;
    private Text textCount;
    private Text textTapContinue;
    private Text textRandomQuotes;

    private List<string> pauseQuotes = new List<string>();

    private DataLoader dataLoader;
    private Sequence seq;

    private int cameraLayerMask;
    [Inject(true)] public BlurCustom blur { get; private set; }
    #endregion

    #region Functions

    public override void Awake()
    {
        base.Awake();
        textCount = texts[stringCountText];
        textTapContinue = texts[stringTxtContinue];
        textRandomQuotes = texts[stringRandomQuotes];
        InitPauseQuotes();

        _canvasGroup = GetComponent<CanvasGroup>();
        SetActive(false);

        cameraLayerMask = Camera.main.cullingMask;
    }

    public void OnEnter()
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetChild(0).GetComponentInChildren<CanvasGroup>();
        }

        blur.BlurIn(0.3f, true).OnComplete(()=>
        {
            blur.freeze = true;
            SetCameraActive(false);
            System.GC.Collect();
        });

        // Completes and kills leftover tweens from a previous pause, so a quick re-entry starts
        // from clean alpha and scale values.
        canvasGroup.DOKill(true);
        textTapContinue.DOKill(true);
        seq.Kill(true);

        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.3f);

        textRandomQuotes.text = GetRandomQuotes().ToUpper();
        // Starting at zero scale lets the countdown's first scale tween grow the number in.
        textCount.rectTransform.localScale = Vector3.zero;
    }

    public void OnExit()
    {
        textTapContinue.DOKill(true);
        seq.Kill(true);
        SetCameraActive(true);
        blur.BlurOut(0.3f, true).OnComplete(() =>
        {
            blur.DisableBlur();
        });
    }

    /// <summary>
    /// Timeline: a 0.3 s panel fade-out, then three rounds of 0.4 s fade and scale in, 0.2 s text
    /// and 0.3 s grow-and-fade out. The first two rounds are each followed by a 0.2 s gap. In
    /// total, 0.3 + 1.1 + 1.1 + 0.9 = 3.4 s pass before the callback fires.
    /// </summary>
    public void StartCountDown(TweenCallback callback)
    {
        seq = DOTween.Sequence();

        seq.Append(canvasGroup.DOFade(0, 0.3f));
        seq.Append(textCount.DOFade(1, 0.4f));
        seq.Join(textCount.rectTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutQuad));
        seq.Append(textCount.DOText("3", 0.2f));
        // Snapping the scale back to zero when the grow ends lets the next number grow in from
        // nothing.
        seq.Append(textCount.rectTransform.DOScale(Vector3.one * 1.5f, 0.3f).OnComplete(() => textCount.rectTransform.localScale = Vector3.zero));
        seq.Join(textCount.DOFade(0, 0.3f));
        seq.Append(textCount.DOText("2", 0));
        seq.AppendInterval(0.2f);

        seq.Append(textCount.DOFade(1, 0.4f));
        seq.Join(textCount.rectTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutQuad));
        seq.Append(textCount.DOText("2", 0.2f));
        seq.Append(textCount.rectTransform.DOScale(Vector3.one * 1.5f, 0.3f).OnComplete(() => textCount.rectTransform.localScale = Vector3.zero));
        seq.Join(textCount.DOFade(0, 0.3f));
        seq.Append(textCount.DOText("1", 0));
        seq.AppendInterval(0.2f);

        seq.Append(textCount.DOFade(1, 0.4f));
        seq.Join(textCount.rectTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutQuad));
        seq.Append(textCount.DOText("1", 0.2f));
        seq.Append(textCount.rectTransform.DOScale(Vector3.one * 1.5f, 0.3f).OnComplete(() => textCount.rectTransform.localScale = Vector3.zero));
        seq.Join(textCount.DOFade(0, 0.3f));
        // The final zero-length steps restore text "3" and full alpha. This leaves textCount ready
        // for the next countdown while its scale is still zero.
        seq.Append(textCount.DOText("3", 0));
        seq.Append(textCount.DOFade(1, 0));

        seq.AppendCallback(callback);

        // Plays sounds at 0.5, 1.5 and 2.5 s. This sequence is not stored in seq, so killing seq
        // does not stop it.
        Sequence sfx = DOTween.Sequence();
        sfx.AppendInterval(0.5f)
            .AppendCallback(() => AudioManager.Play("CountDown", "SFX_Battle"))
            .AppendInterval(1f)
            .AppendCallback(() => AudioManager.Play("CountDown", "SFX_Battle"))
            .AppendInterval(1f)
            .AppendCallback(() => AudioManager.Play("CountDown", "SFX_Battle"));
    }

    /// <summary>
    /// Loops by appending itself as the final callback. Each pass takes 1.2 s and replaces seq, so
    /// killing seq stops the loop.
    /// </summary>
    public void AnimateTapContinue()
    {
        seq = DOTween.Sequence();
        seq.AppendInterval(0.3f)
            .Append(textTapContinue.DOFade(1, 0.3f))
            .AppendInterval(0.3f)
            .Append(textTapContinue.DOFade(0, 0.3f))
            .AppendCallback(AnimateTapContinue);
    }

    /// <summary>
    /// Integer Random.Range excludes its maximum, so the index is drawn from every entry but the
    /// last. Moving the chosen quote to the end keeps it from being picked on the next call. For
    /// example, with five quotes only indices 0 to 3 can come up.
    /// </summary>
    public string GetRandomQuotes()
    {
        var index = Random.Range(0, pauseQuotes.Count-1);
        var quotes = pauseQuotes[index];
        pauseQuotes.RemoveAt(index);
        pauseQuotes.Add(quotes);
        return quotes;
    }

    public void InitPauseQuotes()
    {
        dataLoader = new DataLoader(Resources.Load("Data/PauseQuotesData") as TextAsset);
        pauseQuotes.AddRange(dataLoader.GetSingleDataList);
    }
    #endregion

    #region Overrides of StateView
    public override void StartTransitionEnter()
    {
        SetActive(true);
        Debug.Log("Start Transition");
    }

    public override void StartTransitionSuspend()
    {
        SetActive(false);
    }

    public override void StartTransitionResume()
    {
        SetActive(true);
    }

    public override void StartTransitionExit()
    {
        SetActive(false);
        SetCameraActive(true);
    }

    /// <summary>
    /// Hides by alpha and also turns off interaction and raycast blocking, so the invisible panel
    /// catches no taps. Does nothing until Awake has cached _canvasGroup.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = isActive ? 1 : 0;
            _canvasGroup.interactable = isActive;
            _canvasGroup.blocksRaycasts = isActive;
        }
    }
    private void SetCameraActive(bool isActive)
    {
    }
    #endregion
}

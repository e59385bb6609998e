/*
 * Drives the end-of-run screen: first an optional continue offer with a countdown, then an
 * animated score summary. Awake fetches UI elements by name from lookup dictionaries inherited
 * from StateView and records their resting positions and sizes. ResetGameOverPanel collapses those
 * elements so that ShowGameOverPanel's DOTween sequence can grow them back to the recorded values
 * while counting up the orb, multiplier and distance totals. ShowContinuePanel either skips
 * straight to the summary or fades in the continue panel, whose five-second coroutine ends in
 * EndRun. Both paths lead to a SHOWGAMEOVERPANEL message. SkipAnimationOrExecute saves and resets
 * the level data, then either finishes the running animations or runs a caller's action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bingo;
using Bingo.Inject;
using Bingo.Talrorex;
using DG.Tweening;
using SWS;
using UnityStandardAssets.ImageEffects;

public class GameOverStateView : StateView {
    /// <summary>
    /// Each name is a key into the inherited images, texts, rects, canvasGroup or buttons
    /// dictionaries, so it must match that key exactly as spelled here.
    /// </summary>
    const string stringGOImage = "GameOverPanel_v2";
    const string stringBoxPanel = "ImageBoxPanel";
    const string stringLine = "ImageLine";
    const string stringTravelled = "TextTravelled";
    const string stringSector = "TextSectorTravelled";

    const string stringDistance = "TextDistance";
    const string stringDistanceScore = "TextDistanceScore";
    const string stringDistanceHighScore = "ImageScoreBest";

    const string stringOrb = "TextOrb";
    const string stringOrbScore = "TextOrbScore";
    const string stringOrbBest = "ImageOrbBest";

    const string stringMultiplier = "TextMultiplier";
    const string stringMultiplierScore = "TextMulitplierScore";
    const string stringMultiplierBest = "ImageMultiplierBest";

    const string stringRetry = "TextRetry";

    /// <summary>
    /// These three rects hold the orb, distance and multiplier score groups; the orb and multiplier
    /// groups start at the distance group's position and move out from there.
    /// </summary>
    const string stringPOrb = "Orb";
    const string stringPDistance = "Distance";
    const string stringPMultiplier = "MaxMultiplier";

    const string stringHeader = "ImageHeader";
    const string stringHeaderTitle = "TextSectorClear";

    const string stringContinuePanel = "ContinuePanel";
    const string stringContinueTime = "TextTime";
    const string stringTimerProgress = "ImageTimer";

    Transform gameOverPanel;
    Image gameOverImage;
    Image imageBoxPanel;
    Image imageLine;
    Image imgHeader;

    Text textTravelled;
    Text textSector;
    Text textHeaderTitle;

    Text textDistance;
    Text textDistanceScore;

    Text textOrb;
    Text textOrbScore;

    Text textMultiplier;
    Text textMultiplierScore;

    Text textContinueTime;
    Text textOrbScoreAdd;

    Image imgOrbBest;
    Image imgMultiplierBest;
    Image imgDistanceHighScore;
    Image imgTimeProgress;

    Text textRetry;

    CanvasGroup gameOverCanvas;
    CanvasGroup continuePanel;

    RectTransform rectOrb;
    RectTransform rectMultiplier;
    RectTransform rectDistance;

    /// <summary>
    /// Resting layout values are read once in Awake; the show sequence animates back to them after
    /// ResetGameOverPanel has collapsed the elements.
    /// </summary>
    Vector2 headerTitlePos;
    Vector2 headerSize;
    Vector2 boxPanelSize;
    Vector2 textTravelledPos;

    /// <summary>
    /// goSequence and soundSequence are kept so that SkipAnimationOrExecute can test and complete
    /// the current summary animation.
    /// </summary>
    Sequence goSequence;
    Sequence soundSequence;

    Sequence sequenceRetry;

    DataController dataController;

    Button replayButton;
    Button watchAdsButton;
    Button freeButton;
    Button buyOrbsButton;
    Button endRunButton;

    bool isInitialized = false;
    /// <summary>
    /// Assigned only when IStartTimer begins; ContinueGame, StopContinueTimer and EndRun call Stop
    /// on it, so they assume the countdown has started.
    /// </summary>
    AudioSource timerSFX;

    CanvasGroup _canvasGroup;

    /// <summary>
    /// Filled by the Inject attribute through a hierarchy lookup; BlurIn and BlurOut return tweens
    /// that the continue and summary flows chain onto.
    /// </summary>
    [Inject (hierachyLookUp: true)]
    public BlurCustom blur {
        get;
        private set;
    }

    int cameraLayerMask;

    /// <summary>
    /// Assigned only when the matching best score is beaten, so that a skip can complete the
    /// delayed badge tweens.
    /// </summary>
    Tweener orbBestTween;
    Tweener multiplierBestTween;
    Tweener distanceBestTween;

    /// <summary>
    /// base.Awake runs before the dictionary lookups below use the inherited collections.
    /// </summary>
    public override void Awake () {
        base.Awake ();
        dataController = DataController.Instance;

        gameOverPanel = transform.GetChild (0);

        gameOverImage = images[stringGOImage];
        imageBoxPanel = images[stringBoxPanel];
        imageLine = images[stringLine];
        imgHeader = images[stringHeader];
        imgDistanceHighScore = images[stringDistanceHighScore];
        imgOrbBest = images[stringOrbBest];
        imgMultiplierBest = images[stringMultiplierBest];
        imgTimeProgress = images[stringTimerProgress];

        textTravelled = texts[stringTravelled];
        textSector = texts[stringSector];
        textDistance = texts[stringDistance];
        textDistanceScore = texts[stringDistanceScore];
        textOrb = texts[stringOrb];
        textOrbScore = texts[stringOrbScore];
        textMultiplier = texts[stringMultiplier];
        textMultiplierScore = texts[stringMultiplierScore];
        textHeaderTitle = texts[stringHeaderTitle];
        textContinueTime = texts[stringContinueTime];
        textOrbScoreAdd = texts["TextOrbScoreAdd"];

        continuePanel = canvasGroup[stringContinuePanel];

        textRetry = texts[stringRetry];

        rectOrb = rects[stringPOrb];
        rectDistance = rects[stringPDistance];
        rectMultiplier = rects[stringPMultiplier];

        // The resting layout must be captured before any reset changes it, because it becomes the
        // target of every show animation.
        headerTitlePos = textHeaderTitle.rectTransform.anchoredPosition;
        headerSize = imgHeader.rectTransform.sizeDelta;
        boxPanelSize = imageBoxPanel.rectTransform.sizeDelta;
        textTravelledPos = textTravelled.rectTransform.anchoredPosition;

        // The continue panel starts invisible; ShowContinuePanel fades it in only when a continue
        // option is offered.
        continuePanel.alpha = 0;

        replayButton = buttons["ButtonReplay"];
        buyOrbsButton = buttons["ButtonOrbs"];
        watchAdsButton = buttons["ButtonAds"];
        freeButton = buttons["ButtonFree"];
        endRunButton = buttons["ButtonEndRun"];

        _canvasGroup = GetComponent<CanvasGroup> ();

        cameraLayerMask = Camera.main.cullingMask;

        // The view starts hidden through its root CanvasGroup until a state transition shows it.
        SetActive (false);
    }

    /// <summary>
    /// Puts every animated element into its start pose: x moved to 2100, zero scale or zero height.
    /// The orb and multiplier groups are stacked on the distance group so they can later slide to
    /// (-466, 50) and (482, 50).
    /// </summary>
    public void ResetGameOverPanel () {
        textTravelled.rectTransform.anchoredPosition = new Vector2 (2100, textTravelledPos.y);
        rectOrb.anchoredPosition = rectDistance.anchoredPosition;
        rectMultiplier.anchoredPosition = rectDistance.anchoredPosition;

        rectOrb.localScale = Vector3.zero;
        rectDistance.localScale = Vector3.zero;
        rectMultiplier.localScale = Vector3.zero;
        imgOrbBest.rectTransform.localScale = Vector3.zero;
        imgMultiplierBest.rectTransform.localScale = Vector3.zero;
        imgDistanceHighScore.rectTransform.localScale = Vector3.zero;
        textSector.rectTransform.localScale = Vector3.zero;

        textHeaderTitle.rectTransform.anchoredPosition = new Vector2 (2100, headerTitlePos.y);

        // Heights are set to zero while widths are kept, so DOSizeDelta in the show sequence
        // appears to unroll the header and the box vertically.
        imgHeader.rectTransform.sizeDelta = new Vector2 (headerSize.x, 0);
        imageBoxPanel.rectTransform.sizeDelta = new Vector2 (boxPanelSize.x, 0);
        imageBoxPanel.gameObject.SetActive (false);

        textRetry.rectTransform.localScale = Vector3.one;

        /// Reset all except replay and end run
        continuePanel.alpha = 0;
        // Input is blocked, the timer reads "5" and the fill is full, which matches the values
        // IStartTimer counts down from.
        ContinueInteractable (false);
        textContinueTime.text = "5";
        imgTimeProgress.fillAmount = 1;

        // A zero-duration fade hides the bonus label at double scale; the orb bonus callback later
        // sets alpha to 1 and shrinks the label to scale 1 while it fades out.
        textOrbScoreAdd.rectTransform.localScale = Vector3.one * 2f;
        textOrbScoreAdd.DOFade (0, 0);
    }

    /// <summary>
    /// Kill(true) completes the retry loop before killing it. AnimateTapRetry replaces
    /// sequenceRetry on each pass, so this stops the latest pass.
    /// </summary>
    public void OnExit () {
        textRetry.DOKill ();
        sequenceRetry.Kill (true);
    }

    /// <summary>
    /// isShow picks the panel's target alpha, 1 or 0.
    /// </summary>
    public void ShowContinuePanel (bool isShow) {
        ResetGameOverPanel ();
        EnableContinueButtons ();

        // The panel is skipped when no continue option can be used, or when continueCounter shows
        // a continue has already been taken. In that case the screen blurs, the blur freezes and
        // the summary is requested straight away.
        if ((!buyOrbsButton.interactable && !watchAdsButton.interactable && !freeButton.interactable) || (StateMachineController.current as InGameStateMachineController).inGameStateController.continueCounter > 0) {
            blur.BlurIn (0.3f) 
                .OnComplete (() => { blur.freeze = true; SetCameraActive (false); Messenger.Send (GameEventTags.SHOWGAMEOVERPANEL); });

            return;
        }

        // Otherwise the steps run in order: blur in, fade the panel, enable input once the fade
        // completes, then start the countdown.
        float alpha = isShow ? 1 : 0;

        var seq = DOTween.Sequence ();
        seq.Append (blur.BlurIn (0.3f))
            .AppendCallback (() => { SetCameraActive (false); } )
            .Append (continuePanel.DOFade (alpha, 0.5f).OnComplete (() => ContinueInteractable (true)))
            .AppendCallback (StartTimer);

    }

    /// <summary>
    /// Stops the countdown by its string name, which works because StartTimer starts the coroutine
    /// by that name. It then removes the blur, fades the panel out and pops the state machine so
    /// play resumes.
    /// </summary>
    public void ContinueGame () {

        timerSFX.Stop ();
        StopCoroutine ("IStartTimer");

        SetCameraActive (true);

        blur.BlurOut (0.3f).OnComplete (() => {
            blur.DisableBlur ();
        });

        var seq = DOTween.Sequence ();
        seq.Append (continuePanel.DOFade (0, 0.5f))
            .AppendCallback (() => StateMachineController.current.Pop ());

    }

    /// <summary>
    /// Halts the countdown and its sound without fading the panel or sending any message.
    /// </summary>
    public void StopContinueTimer () {

        timerSFX.Stop ();
        StopCoroutine ("IStartTimer");
    }

    /// <summary>
    /// Sets up the continue options. Buying needs at least 500 collected orbs, so 499 leaves it
    /// disabled with dark teal (0, 0.2, 0.2) text. Ads need any ad to be ready. The end-run button
    /// is always enabled here.
    /// </summary>
    void EnableContinueButtons () {

        endRunButton.interactable = true;

        if (MonoSingleton<DataController>.Instance.playerData.orbCollected >= 500) {
            buyOrbsButton.interactable = true;
            buyOrbsButton.GetComponentInChildren<Text> (true).color = Color.cyan;
        } else {
            buyOrbsButton.interactable = false;
            buyOrbsButton.GetComponentInChildren<Text> (true).color = new Color (0f, 0.2f, 0.2f, 1f);
        }

        if (BehaviourSingleton<AdsController>.Instance.AnyAdsReady ()) {
            watchAdsButton.interactable = true;
            watchAdsButton.GetComponentInChildren<Text> (true).color = Color.cyan;
        } else {
            watchAdsButton.interactable = false;
            watchAdsButton.GetComponentInChildren<Text> (true).color = new Color (0f, 0.2f, 0.2f, 1f);
        }

        // A free bonus replaces both paid options: only the free button is shown. This also keeps
        // the panel from being skipped in ShowContinuePanel.
        if (GameManager.hasFreeBonus) {
            freeButton.interactable = true;

            freeButton.gameObject.SetActive (true);
            buyOrbsButton.gameObject.SetActive (false);
            watchAdsButton.gameObject.SetActive (false);

        } else {

            freeButton.interactable = false;
            freeButton.gameObject.SetActive (false);
            buyOrbsButton.gameObject.SetActive (true);
            watchAdsButton.gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Input and raycast blocking change together, so a hidden or disabled panel cannot catch taps.
    /// </summary>
    void ContinueInteractable (bool status) {
        continuePanel.interactable = status;
        continuePanel.blocksRaycasts = status;
    }

    /// <summary>
    /// Counts down five seconds, one step per frame. "{0:0}" rounds the remaining time, so 4.6
    /// shows "5" and 4.4 shows "4". The fill is time / 5, so 2.5 seconds left gives 0.5.
    /// </summary>
    IEnumerator IStartTimer () {

        float time = 5;
        timerSFX = AudioManager.Play ("Timer", "SFX_Battle", false, 0.5f);

        while (time > 0) {
            time -= Time.deltaTime;

            textContinueTime.text = string.Format ("{0:0}", time);
            imgTimeProgress.fillAmount = time / 5;
            yield return Yielders.EndOfFrame;
        }

        // Once time runs out, input is blocked before EndRun fades the panel, so a late tap cannot
        // continue the run.
        ContinueInteractable (false);

        EndRun ();
    }

    /// <summary>
    /// Stops the countdown and its sound, then fades the panel and requests the summary screen only
    /// after the fade completes.
    /// </summary>
    public void EndRun () {
        StopCoroutine ("IStartTimer");
        timerSFX.Stop ();
        continuePanel.DOFade (0, 0.5f).OnComplete (() => Messenger.Send (GameEventTags.SHOWGAMEOVERPANEL));
    }

    /// <summary>
    /// Button availability is checked again just before the countdown, so it reflects the state at
    /// that moment rather than when the panel began to fade.
    /// </summary>
    void StartTimer () {

        EnableContinueButtons ();
        StartCoroutine ("IStartTimer");
    }

    public void SetSectorTravelled (int sector) {

        textSector.text = string.Format ("{0}", sector);
    }

    /// <summary>
    /// status true starts the summary; false hides the box and removes the blur. The reset below
    /// runs in both cases.
    /// </summary>
    public void ShowGameOverPanel (bool status) {

        System.GC.Collect ();
        Debug.LogWarning ("showgameover here");

        if (status) {

            // The replay button is shown only when recording is enabled in settings.
            replayButton.gameObject.SetActive (SettingsController.EnableRecording);
            Messenger.Send<GameEventTags> (GameEventTags.GAMEOVER, false);

        } else {

            imageBoxPanel.gameObject.SetActive (false);
            SetCameraActive (true);
            blur.DisableBlur ();
        }

        ResetGameOverPanel ();

        if (status) {

            imageBoxPanel.gameObject.SetActive (true);

            // Best scores are compared and saved before the +50 orb bonus is added to
            // levelData.orb in the callback below, so that comparison leaves the bonus out.
            BestAnimation ();

            // These locals are what the DOTween.To counters interpolate. Each setter lambda writes
            // the local and updates the label, and each end value is read when the sequence is
            // built.
            float orbValue = 0;
            float orbMultiplier = 0;
            float orbDistance = 0;
			goSequence = DOTween.Sequence ();
            goSequence.AppendCallback (() => Messenger.Send<RecordEvent> (RecordEvent.STOPPLAYBACK))
                    .Append (imgHeader.rectTransform.DOSizeDelta (headerSize, 0.15f))
                    .Append (textHeaderTitle.rectTransform.DOAnchorPos (headerTitlePos, 0.2f))
                    .AppendInterval (0.15f)
                    .Append (imageBoxPanel.rectTransform.DOSizeDelta (boxPanelSize, 0.2f))
                    .Append (textTravelled.rectTransform.DOAnchorPos (textTravelledPos, 0.2f))
                    .Append (textSector.rectTransform.DOScale (Vector3.one, 0.2f))
                    .AppendInterval (0.15f)
                    .Append (rectOrb.DOScale (Vector3.one * 1.2f, 0.2f))
                    .Join (DOTween.To (() => orbValue, x => { orbValue = x; SetOrb (orbValue); }, dataController.levelData.orb, 0.3f).SetEase (Ease.Linear))
                    .AppendInterval (0.3f)
                    .Append (rectOrb.DOAnchorPos (new Vector2 (-466, 50), 0.2f).SetDelay (.2f))
                    .Join (rectOrb.DOScale (Vector3.one, 0.2f))
                    .AppendCallback (() => {
                        // With an orb bonus, a separate tween counts on from the shown total after
                        // 0.4 s. For example, 120 orbs counts 0→120 and then 120→170 while the "+
                        // 50" label shrinks and fades.
                        if (GameManager.hasOrbBonus) {
                            Color color = textOrbScoreAdd.color;
                            color.a = 1;
                            textOrbScoreAdd.color = color;
                            textOrbScoreAdd.text = "+ 50";
                            dataController.levelData.orb += 50;

                            DOTween.To (() => orbValue, x => { orbValue = x; SetOrb (orbValue); }, dataController.levelData.orb, 0.3f).SetEase (Ease.Linear).SetDelay (0.4f);
                            textOrbScoreAdd.rectTransform.DOScale (Vector2.one, 0.4f).SetDelay (0.1f);
                            textOrbScoreAdd.DOFade (0, 0.4f).SetDelay (0.1f);
                        }
                    })
                    .Append (rectMultiplier.DOScale (Vector3.one * 1.2f, 0.2f))
                    .Join (DOTween.To (() => orbMultiplier, x => { orbMultiplier = x; SetMultiplier (orbMultiplier); }, dataController.levelData.multiplier, 0.3f).SetEase (Ease.Linear))
                    .AppendInterval (0.3f)
                    .Append (rectMultiplier.DOAnchorPos (new Vector2 (482, 50), 0.2f).SetDelay (.2f))
                    .Join (rectMultiplier.DOScale (Vector3.one, 0.2f))
                    .Append (rectDistance.DOScale (Vector3.one * 1.2f, 0.2f))
                    .Join (DOTween.To (() => orbDistance, x => { orbDistance = x; SetDistance (orbDistance); }, dataController.levelData.distance, 1f).SetEase (Ease.Linear))
                    .AppendInterval (0.1f)
                    .Append (rectDistance.DOScale (Vector3.one, 0.2f));

            // The sound cues run on their own timeline, with intervals set to match the visual
            // steps; a skip completes both sequences together.
            soundSequence = DOTween.Sequence ();

            soundSequence.AppendInterval (0.15f)
                .AppendCallback (() => AudioManager.Play ("Line", "SFX_Battle", false))
                .AppendInterval (0.5f)
                .AppendCallback (() => AudioManager.Play ("Line", "SFX_Battle", false))
                .AppendInterval (0.2f)
                .AppendCallback (() => AudioManager.Play ("Line", "SFX_Battle", false))
                .AppendInterval (0.2f)
                .AppendCallback (() => AudioManager.Play ("Click2", "SFX_Battle", false))
                .AppendInterval (0.35f)
                .AppendCallback (() => AudioManager.Play ("Score", "SFX_Battle", false, 0.5f))
                .AppendInterval (1.2f)
                .AppendCallback (() => AudioManager.Play ("Score", "SFX_Battle", false, 0.5f))
                .AppendInterval (0.9f)
                .AppendCallback (() => AudioManager.Play ("Number1", "SFX_Battle", false))
                .AppendInterval (1.1f)
                .AppendCallback (() => AudioManager.Play ("Score", "SFX_Battle", false, 0.5f));
        }
    }

    /// <summary>
    /// Each pass waits 0.3 s, fades in over 0.3 s, holds for 0.3 s and fades out over 0.3 s, which
    /// is 1.2 s in total. It then calls itself to build a new pass, and repeats until OnExit kills
    /// it.
    /// </summary>
    public void AnimateTapRetry () {
        sequenceRetry = DOTween.Sequence ();

        sequenceRetry.AppendInterval (0.3f)
            .Append (textRetry.DOFade (1, 0.3f))
            .AppendInterval (0.3f)
            .Append (textRetry.DOFade (0, 0.3f))
            .AppendCallback (AnimateTapRetry);

    }

    /// <summary>
    /// Each beaten best is written to levelData at once. Its badge then pops in on a standalone
    /// tween whose delay (1.95, 3.15 or 4.95 s) is measured from this call, not from goSequence, so
    /// changing the sequence's timings means changing these delays too.
    /// </summary>
    void BestAnimation () {
        if (dataController.levelData.orb > dataController.levelData.orbBestScore) {

            dataController.levelData.orbBestScore = dataController.levelData.orb;

            orbBestTween = imgOrbBest.rectTransform.DOScale (Vector3.one, 0.1f).SetEase (EaseHelper.Spring).SetDelay (1.95f).OnComplete (
                () => AudioManager.Play ("BestScore", "SFX_Battle", false)
            ).OnStart (() => imgOrbBest.gameObject.SetActive (true));
        }

        if (dataController.levelData.multiplier > dataController.levelData.multiplierBestScore) {

            dataController.levelData.multiplierBestScore = dataController.levelData.multiplier;

            multiplierBestTween = imgMultiplierBest.rectTransform.DOScale (Vector3.one, 0.1f).SetEase (EaseHelper.Spring).SetDelay (3.15f)
                .OnStart (() => imgMultiplierBest.gameObject.SetActive (true))
                .OnComplete (() => AudioManager.Play ("BestScore", "SFX_Battle", false));
        }

        if (dataController.levelData.distance > dataController.levelData.distanceBestScore) {

            dataController.levelData.distanceBestScore = dataController.levelData.distance;

            // A new best distance also makes the root GameStateMachineController blink when the
            // badge appears.
            distanceBestTween = imgDistanceHighScore.rectTransform.DOScale (Vector3.one, 0.1f).SetEase (EaseHelper.Spring).SetDelay (4.95f)
                .OnStart (() => {
                    ((GameStateMachineController) StateMachineController.root).Blink (0.1f, 0.1f);
                    imgDistanceHighScore.gameObject.SetActive (true);
                })
                .OnComplete (() => AudioManager.Play ("BestScore", "SFX_Battle", false));
        }

        /// Add BONUS ORB
        if (GameManager.hasOrbBonus) {
            // The bonus is added to the player's saved orb total, separate from the +50 added to
            // levelData.orb for display.
            dataController.playerData.orbCollected += 50;
        }
    }

    /// <summary>
    /// Saves and then resets level data on every call. If the summary is still playing, Kill(true)
    /// jumps every tween to its end and the callback is not run. So the first tap skips the
    /// animation, and a tap after it has finished runs the callback.
    /// </summary>
    public void SkipAnimationOrExecute (System.Action callback = null) {

        dataController.Save ();
        dataController.ResetLevelData ();

        if (goSequence.IsPlaying ()) {
            AudioManager.Play ("Score", "SFX_Battle", false);

            goSequence.Kill (true);
            soundSequence.Kill (true);

            orbBestTween.Kill (true);
            multiplierBestTween.Kill (true);
            distanceBestTween.Kill (true);

        } else if (callback != null)
            callback ();
    }

    /// <summary>
    /// Mathf.RoundToInt gives whole numbers for the counting tweens and rounds an exact .5 to the
    /// even neighbour.
    /// </summary>
    public	void SetOrb(float value) {
			textOrbScore.text = string.Format("{0}", Mathf.RoundToInt(value));
	}

	public void SetMultiplier(float value) {
		textMultiplierScore.text = string.Format("{0}", Mathf.RoundToInt(value));
	}

	/// <summary>
	/// "{0:n0}" adds culture-specific group separators, so 1234.6 shows as "1,235m" under an
	/// English culture.
	/// </summary>
	public void SetDistance(float value) {
		textDistanceScore.text = string.Format("{0:n0}m", Mathf.RoundToInt(value));
	}

    /// <summary>
    /// Enter and Resume show the view; Suspend and Exit hide it.
    /// </summary>
    public override void StartTransitionEnter () {
        SetActive (true);
        Debug.Log ("Start Transition");
    }

    public override void StartTransitionSuspend () {
        SetActive (false);
    }

    public override void StartTransitionResume () {
        SetActive (true);
    }

    public override void StartTransitionExit () {
        SetActive (false);
        SetCameraActive (true);
    }

    /// <summary>
    /// Alpha, interactable and raycast blocking change together. The null check covers an object
    /// with no CanvasGroup, in which case nothing changes.
    /// </summary>
    void SetActive (bool isActive) {
        if (_canvasGroup != null) {
            _canvasGroup.alpha = isActive ? 1 : 0;
            _canvasGroup.interactable = isActive;
            _canvasGroup.blocksRaycasts = isActive;
        }
    }

    void SetCameraActive (bool isActive) {
    }
}

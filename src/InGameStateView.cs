/*
 * Runs the in-game HUD for one run: it tracks distance, multiplier, orb and bonus scores, turns
 * them into on-screen text, and pins HUD elements to world objects by projecting their positions
 * onto the canvas. Awake caches every UI reference once. Initialize must run before each run to
 * reset counters, pools and animations and to fetch the camera that FollowPosition needs. During
 * play the Display and Update methods are called per frame or per event, and collect, powerup and
 * mission events start DOTween sequences that are killed and replaced when the same event repeats.
 * SetFinalScore writes the run's results into level and player data at the end.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

public class InGameStateView : StateView
{
    /// <summary>
    /// Names of child UI elements, used as keys when Awake looks up the cached texts, images and
    /// sliders; stringMultiplierTime also serves as the sound name played by AnimateMultiplier.
    /// </summary>
    private const string stringIngame = "InGamePanel";
    private const string stringPowerupType = "TextPowerupType";
    private const string stringPowerupTime = "ImagePowerupLine";
    private const string stringMultiplier = "TextMultiplier";
    private const string stringMultiplierFX = "MultiplierFX";
    private const string stringMultiplierTime = "Multiplier";
    private const string stringDistance = "TextDistance";
    private const string stringScore = "TextScore";
    private const string stringLeftSlider = "LeftOrbTracker";
    private const string stringRightSlider = "RightOrbTracker";
    private const string stringTxtSector = "TextSector";
    private const string stringSectorEnd = "ImageSectorEnd";
    private const string stringLastRun = "ImageLastRun";
    private const string stringTxtLastRun = "TextLastRun";
    private const string stringHighScore = "ImageHighScore";
    private const string stringTxtHighScore = "TextHighScore";

    /// <summary>
    /// Blur effect supplied by injection; Initialize switches it off with zero iterations.
    /// </summary>
    [Inject(true)]
    public BlurCustom blur { get; private set; }

    private Text txtDistance, txtMultiplier, txtScore, txtpowerupType;
    private Text txtSector, txtLastRun, txtHighScore, txtOrbCount, txtAddedOrb;
    private Text txtStatusInfo, txtStatus, txtQuestCompleted, txtMissionCompleted, txtEnemyScore;
    private Text txtjumpCount;

    private Image imgPowerUpTime;
    private Image imgMultiplierFX, imgMultiplierBar, imgTxtMultiplierFX;
    private Image imgSectorEnd, imgLastRun, imgHighScore;
    private Image imgOrbLine;
    private Image targetLeft, targetRight, targetUp, targetDown;
    private Image imgBoost, imgMagnet, imgInvinsible, imgJump;
    private Slider leftOrbSlider, rightOrbSlider;
    private ParticleSystem leftSliderParticle, rightSliderParticle;
    private RectTransform leftPowerupRect, rightPoweruptRect, multiplierRect, distanceRect;
    private RectTransform ingameRect, ingameCanvasRect, targetHUDRect;
    private RectTransform questNotifierRect, missionNotifierRect;
    private RectTransform shipBestRunRect, shipLastRunRect;
    private CanvasGroup shipLastRun, shipBestRun, hudRight, hudLeft;
    private CanvasGroup ingameRectCanvas, orbLineCanvas;
    private GameObject powerupInfo;

    private List<RectTransform> powerupUIList = new List<RectTransform>();
    /// <summary>
    /// Pool of floating score texts, filled once by InitEnemyScoreUI and rotated by
    /// DisplayEnemyScore.
    /// </summary>
    private List<Text> enemyScoreText = new List<Text>();
    /// <summary>
    /// Missions registered for the current run; Initialize clears them.
    /// </summary>
    private List<DataMission> dataMission = new List<DataMission>();

    /// <summary>
    /// Run counters. DisplayScore combines them as distance × multiplier + additionalScore +
    /// enemyScore. orbCount counts toward the next multiplier step and is cleared whenever it
    /// reaches maxOrb, while totalOrb keeps the full run total for display.
    /// </summary>
    private float totalScore = 0f;
    private float distance = 0f;
    private float orbCount = 0;
    private float totalOrb = 0f;
    private float multiplier = 1;
    private float additionalScore = 0f;
    private float enemyScore = 0f;

    /// <summary>
    /// Mission goals set by InitializeTargetMission, where 0 means no open mission of that kind.
    /// The multiplier and orb goals are compared with exact equality against their live counters,
    /// so the completion notice fires when a counter steps onto the goal.
    /// </summary>
    public float targetDistance = 0f;
    public float targetOrb = 0f;
    public float targetMultiplier = 0f;
    public float targetSector = 0f;
    public float targetJump = 0f;
    public float targetNearMiss = 0f;

    private bool isOrbUIshown = false;

    /// <summary>
    /// Reused builders, so the per-frame distance and last-run labels do not need a new builder on
    /// each call.
    /// </summary>
    private StringBuilder sbDistance = new StringBuilder();
    private string displayFormat = "{0:n0}";

    private StringBuilder lastrunSb = new StringBuilder();

    /// <summary>
    /// Orbs needed to fill the multiplier bar once; reaching it raises the multiplier by one.
    /// </summary>
    private float maxOrb = 10f;

    private Vector2 endLineSize;
    /// <summary>
    /// notifierSize is the full banner size read in Awake, before InitNotifier collapses the height
    /// to 0; the show sequences grow the banners back to it.
    /// </summary>
    private Vector2 notifierSize, notifierPos;
    /// <summary>
    /// Anchored position of the magnet icon at load, used by SetPowerupPosition as the first layout
    /// slot.
    /// </summary>
    private Vector2 powerupInitPos;

    private DataController dataController;
    private Transform shipLPivot, shipRPivot, shipFPivot;
    private CanvasGroup _canvasGroup;

    private Camera mainCamera;

    /// <summary>
    /// Powerup icons on screen in activation order; this order sets their left-to-right slots.
    /// </summary>
    private List<RectTransform> activePowerups = new List<RectTransform>();

    /// <summary>
    /// Set once the ghost-ship markers have faded in and out, so that plays once per run;
    /// Initialize clears it.
    /// </summary>
    private bool showGhostShipOnce = false;

    /// <summary>
    /// Sequence handles kept so a replacement can stop the previous run first; Kill(true) completes
    /// the old sequence so its end values and callbacks apply before the new one starts.
    /// </summary>
    private Sequence hudOnSeq, statusSeq, statusNearMiss;
    private Sequence seqShowOrb, seqAddOrb, resetOrb;
    private bool animateOnCompleteSector = false;

    private Sequence seqBoost, seqMagnet, seqInvi;

    /// <summary>
    /// True while the jump icon's scale tween runs; jump pickups during that time only raise the
    /// counter text.
    /// </summary>
    private bool isAnimating = false;

    /// <summary>
    /// Caches every UI reference by name. Order matters: the sliders must be cached before their
    /// handles' particle systems are read, ingameRect must be found before InitTargetHUD searches
    /// under it, and the quest notifier's size is read here while it still has its full layout
    /// size.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        dataController = MonoSingleton<DataController>.Instance;

        txtMultiplier = texts[stringMultiplier];
        txtDistance = texts[stringDistance];
        txtScore = texts[stringScore];
        txtLastRun = texts[stringTxtLastRun];
        txtSector = texts[stringTxtSector];
        txtHighScore = texts[stringTxtHighScore];
        txtjumpCount = texts["TextJumpCount"];
        txtOrbCount = texts["TextOrbCount"];
        txtAddedOrb = texts["TextAddedOrb"];
        txtStatusInfo = texts["TextStatusInfo"];
        txtStatus = texts["TextStatus"];
        txtQuestCompleted = texts["TextQuestCompleted"];
        txtMissionCompleted = texts["TextMissionCompleted"];
        txtEnemyScore = texts["enemyScoreText"];

        imgMultiplierFX = images[stringMultiplierFX];
        imgMultiplierBar = images[stringMultiplierTime];
        imgSectorEnd = images[stringSectorEnd];
        imgLastRun = images[stringLastRun];
        imgHighScore = images[stringHighScore];
        imgTxtMultiplierFX = images["FX"];
        imgOrbLine = images["OrbLine"];
        imgInvinsible = images["Invinsible"];
        imgBoost = images["Boost"];
        imgMagnet = images["Magnet"];
        imgJump = images["ButtonJump"];

        questNotifierRect = rects["ImageQuestNotifier"];
        missionNotifierRect = rects["ImageMissionNotifier"];

        shipLastRun = canvasGroup["ShipLastRun"];
        shipBestRun = canvasGroup["ShipBestRun"];
        orbLineCanvas = canvasGroup["OrbLine"];
        shipLastRunRect = rects["ShipLastRun"];
        shipBestRunRect = rects["ShipBestRun"];
        
        leftOrbSlider = slider[stringLeftSlider];
        rightOrbSlider = slider[stringRightSlider];
        // The first child of each slider handle is expected to hold its particle system.
        leftSliderParticle = leftOrbSlider.handleRect.GetChild(0).GetComponent<ParticleSystem>();
        rightSliderParticle = rightOrbSlider.handleRect.GetChild(0).GetComponent<ParticleSystem>();

        ingameRect = this.GetChildComponent<RectTransform>(stringIngame, true);
        ingameRectCanvas = ingameRect.GetComponent<CanvasGroup>();
        multiplierRect = txtMultiplier.transform.parent.GetComponent<RectTransform>();
        distanceRect = txtDistance.transform.parent.GetComponent<RectTransform>();
        // The parent's RectTransform is the canvas whose size FollowPosition uses to turn viewport
        // coordinates into anchored positions.
        ingameCanvasRect = transform.parent.GetComponent<RectTransform>();
        powerupInitPos = imgMagnet.rectTransform.anchoredPosition;
        endLineSize = imgSectorEnd.rectTransform.sizeDelta;

        InitTargetHUD();

        // The multiplier starts at 1, so the label reads "1x " before the first run.
        txtMultiplier.text = string.Format("{0:n0}x ", Mathf.RoundToInt(multiplier));

        notifierSize = questNotifierRect.sizeDelta;

        _canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// All four transitions only toggle visibility through the CanvasGroup; the GameObject itself
    /// is not deactivated here.
    /// </summary>
    public override void StartTransitionEnter()
    {
        SetActive(true);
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
    }

    /// <summary>
    /// Hiding sets alpha to 0 and also turns off interaction and raycast blocking, so the hidden
    /// HUD does not catch touches. Nothing happens if Awake found no CanvasGroup.
    /// </summary>
    private void SetActive(bool isActive)
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = isActive ? 1 : 0;
            _canvasGroup.interactable = isActive;
            _canvasGroup.blocksRaycasts = isActive;
        }
    }

    /// <summary>
    /// Resets the HUD for a new run: counters, mission goals, texts, marker lines, orb display,
    /// powerup icons, the enemy-score pool, notifiers, sector sliders and target brackets. It also
    /// fetches Camera.main, so it must run before any method that calls FollowPosition.
    /// </summary>
    public void Initialize()
    {
        totalScore = 0f;
        distance = 0f;
        orbCount = 0;
        totalOrb = 0f;
        multiplier = 1;
        additionalScore = 0f;
        enemyScore = 0f;
        showGhostShipOnce = false;
        isOrbUIshown = false;

        ResetMissionTarget();

        // A null ship updates the distance and score texts to 0 without repositioning anything.
        DisplayDistance(null, distance);

        if (txtMultiplier)
        {
            txtMultiplier.text = string.Format("{0:n0}x ", Mathf.RoundToInt(multiplier));
            imgMultiplierFX.rectTransform.localScale = Vector3.one;
            imgMultiplierBar.fillAmount = 0;
        }

        // Stops any running panel fade before hiding, so a fade-in in progress cannot make the
        // panel visible again.
        ingameRect.DOKill();
        ingameRectCanvas.alpha = 0;

        InitEndLineIndicators();

        txtOrbCount.text = "0";
        ResetOrbUI();

        if (txtStatusInfo)
        {
            // Zero-duration fades set the alpha at once.
            txtStatusInfo.DOFade(0, 0);
            txtStatus.DOFade(0, 0);
        }

        imgOrbLine.fillAmount = 0;
        orbLineCanvas.alpha = 0;

        txtAddedOrb.rectTransform.anchoredPosition = Vector2.zero;
        txtAddedOrb.DOFade(0, 0);
        txtOrbCount.DOFade(0, 0);

        shipLastRun.alpha = 0;
        shipBestRun.alpha = 0;

        UpdateIngameSectorText(1);

        InitPowerupUI();

        InitEnemyScoreUI();

        InitNotifier();

        InitProgressSlider();

        ResetHUDtarget();

        // FollowPosition reads this camera, and it is assigned only here.
        mainCamera = Camera.main;

        blur.iterations = 0;
        blur.enabled = false;
    }

    /// <summary>
    /// Relies on hierarchy order: children 0 to 3 of TargetHUD are the left, right, up and down
    /// brackets.
    /// </summary>
    private void InitTargetHUD()
    {
        targetHUDRect = ingameRect.transform.Find("TargetHUD").GetComponent<RectTransform>();
        targetLeft = targetHUDRect.GetChild(0).GetComponent<Image>();
        targetRight = targetHUDRect.GetChild(1).GetComponent<Image>();
        targetUp = targetHUDRect.GetChild(2).GetComponent<Image>();
        targetDown = targetHUDRect.GetChild(3).GetComponent<Image>();
    }

    private void InitProgressSlider()
    {
        hudRight = rightOrbSlider.handleRect.GetComponent<CanvasGroup>();
        hudLeft = leftOrbSlider.handleRect.GetComponent<CanvasGroup>();

        leftOrbSlider.value = 0f;
        rightOrbSlider.value = 0f;

        PlaySliderParticle(false);
    }

    /// <summary>
    /// Builds a pool of six popups once, the original text plus five clones under the same parent.
    /// Later runs reuse the pool and only hide every text at once.
    /// </summary>
    private void InitEnemyScoreUI()
    {
        if (enemyScoreText.Count > 0)
        {
            for (int i = 0; i < enemyScoreText.Count; i++)
                enemyScoreText[i].CrossFadeAlpha(0, 0, false);
        }
        else
        {
            Transform parent = txtEnemyScore.transform.parent;
            enemyScoreText.Add(txtEnemyScore);
            for (int i = 0; i < 5; i++)
            {
                // Each clone is reset to its parent's origin with unit scale so that re-parenting
                // leaves no offset or scaling.
                GameObject obj = Instantiate(txtEnemyScore.gameObject);
                obj.transform.SetParent(parent);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                enemyScoreText.Add(obj.GetComponent<Text>());
            }
        }
    }

    /// <summary>
    /// Hides every powerup icon by scaling it to zero and clears the active layout; GameManager's
    /// jump counter is reset here as well.
    /// </summary>
    private void InitPowerupUI()
    {
        imgInvinsible.rectTransform.localScale = Vector3.zero;
        imgBoost.rectTransform.localScale = Vector3.zero;
        imgMagnet.rectTransform.localScale = Vector3.zero;

        activePowerups.Clear();

        GameManager.jumpPowerUpCount = 0;
        imgJump.rectTransform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Collapses the sector-end, last-run and high-score markers and clears their distance labels;
    /// each marker is skipped if its image is missing.
    /// </summary>
    private void InitEndLineIndicators()
    {
        if (imgSectorEnd)
        {
            InitEndIndicator(imgSectorEnd);
        }

        if (imgLastRun)
        {
            InitEndIndicator(imgLastRun);
            txtLastRun.text = "0m";
        }

        if (imgHighScore)
        {
            InitEndIndicator(imgHighScore);
            txtHighScore.text = "0m";
        }
    }

    /// <summary>
    /// Collapses both notifier banners to zero height and parks their texts 2100 units to the left,
    /// where the show sequences slide them in from.
    /// </summary>
    private void InitNotifier()
    {
        questNotifierRect.sizeDelta = new Vector2(notifierSize.x, 0);
        missionNotifierRect.sizeDelta = new Vector2(notifierSize.x, 0);

        txtQuestCompleted.rectTransform.anchoredPosition = new Vector2(-2100, 0);
        txtMissionCompleted.rectTransform.anchoredPosition = new Vector2(-2100, 0);
    }

    private void ResetMissionTarget()
    {
        targetOrb = 0;
        targetDistance = 0f;
        targetSector = 0f;
        targetNearMiss = 0;
        targetMultiplier = 0;
        targetJump = 0;
        dataMission.Clear();
    }

    /// <summary>
    /// Fades the main panel in or out. Returns true only if the panel is already fully shown and
    /// showing is requested; otherwise it starts the fade and returns false. DOKill(true) completes
    /// a running fade first, so the alpha check sees that fade's final value. The panel object is
    /// activated even when hiding.
    /// </summary>
    public bool ShowIngamePanel(bool status, float fadeTime)
    {
        ingameRectCanvas.DOKill(true);

        ingameRect.gameObject.SetActive(true);
        float a = status ? 1 : 0;

        if (ingameRectCanvas.alpha == 1 && a == 1)
        {
            return true;
        }
        else
        {
            // When the fade ends, showing passes true to PlaySliderParticle and hiding stops the
            // particles.
            ingameRectCanvas.DOFade(a, fadeTime).OnComplete(() =>
            {
                if (status == true)
                {
                    PlaySliderParticle(true);
                }
                else
                {
                    PlaySliderParticle(false);
                }
            });
            return false;
        }
    }

    public void UpdateIngameSectorText(int value)
    {
        txtSector.text = string.Format("SECTOR {0}", value);
    }

    public void DisplayDistance(Transform shipTransform, float _distance)
    {
        if (txtDistance)
        {
            this.distance = _distance;
            sbDistance.Length = 0;
            sbDistance.AppendFormat(displayFormat, Mathf.RoundToInt(distance));
            txtDistance.text = sbDistance.ToString();
        }

        DisplayScore();

        if (multiplierRect && shipTransform)
        {
            // Pivots are looked up from the first ship passed in and then cached; DisplayTargetHUD
            // also uses shipFPivot.
            if (shipLPivot == null)
            {
                shipLPivot = shipTransform.Find("LeftPivot");
                shipRPivot = shipTransform.Find("RightPivot");
                shipFPivot = shipTransform.Find("default/FrontPivot");
            }

            multiplierRect.anchoredPosition = FollowPosition(shipLPivot.position);
            distanceRect.anchoredPosition = FollowPosition(shipRPivot.position);

            Vector3 orbLine = shipTransform.position;
            orbLine.y -= 5f;
            imgOrbLine.rectTransform.anchoredPosition = FollowPosition(orbLine);
        }
    }

    /// <summary>
    /// Example: 1,234 m at 3x with a 10,000 bonus and one 500 enemy score gives 1,234 × 3 + 10,000
    /// + 500 = 14,202.
    /// </summary>
    private void DisplayScore()
    {
        if (txtScore)
        {
            totalScore = (distance * multiplier) + additionalScore + enemyScore;
            txtScore.text = string.Format("{0:n0} ", Mathf.RoundToInt(totalScore));
        }
    }

    /// <summary>
    /// Shows a floating score at an enemy's world position. It takes the oldest text from the pool
    /// and moves it to the back, so six popups can overlap before one is reused.
    /// </summary>
    public void DisplayEnemyScore(Vector3 position)
    {
        Text txt = enemyScoreText[0];
        txt.rectTransform.anchoredPosition = FollowPosition(position);
        enemyScoreText.RemoveAt(0);
        enemyScoreText.Add(txt);

        Sequence seq = DOTween.Sequence();
        // The popup rises 40 to 69 units (the int Random.Range excludes 70) over 0.5 s. It fades
        // in over 0.2 s, starts fading out at 0.45 s, then snaps back to local y 0. The 500 points
        // are added to enemyScore only when the sequence ends, 0.65 s after it starts.
        seq.Append(txt.rectTransform.DOAnchorPos(txt.rectTransform.anchoredPosition + new Vector2(0, Random.Range(40, 70)), 0.5f))
            .Join(txt.DOFade(1, 0.2f))
            .Insert(0.45f, txt.DOFade(0, 0.2f)).Append(txt.rectTransform.DOLocalMoveY(0, 0))
            .AppendCallback(() =>
            {
                enemyScore += 500;
            });
    }

    /// <summary>
    /// Places the ghost markers for the last and best runs, the best one 3 units above and the last
    /// one 3 units below the given positions. On the first call of a run it also waits 0.5 s, fades
    /// the requested markers in, holds them for 1.5 s and fades them out; later calls only
    /// reposition.
    /// </summary>
    public void ShowShipGhostUI(bool showLastRun, bool showBestRun, Vector3 lastRunPos, Vector3 bestRunPos)
    {
        bool snapToPosition = true;
        if (!showGhostShipOnce)
        {
            showGhostShipOnce = true;
            float lastRunShow = showLastRun ? 1 : 0;
            float bestRunShow = showBestRun ? 1 : 0;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.5f).Append(shipBestRun.DOFade(bestRunShow, 0.5f)).Join(shipLastRun.DOFade(lastRunShow, 0.5f))
              .AppendInterval(1.5f).Append(shipBestRun.DOFade(0, 0.5f)).Join(shipLastRun.DOFade(0, 0.5f))
                .AppendCallback(() =>
                {
                    snapToPosition = false;
                });
        }

        if (snapToPosition)
        {
            shipBestRunRect.anchoredPosition = FollowPosition(new Vector3(bestRunPos.x, bestRunPos.y + 3, bestRunPos.z));
            shipLastRunRect.anchoredPosition = FollowPosition(new Vector3(lastRunPos.x, lastRunPos.y - 3, lastRunPos.z));
        }
    }

    /// <summary>
    /// With a target, the four brackets close to 60 units around it. Without one they open to 70
    /// around the ship's front pivot, and the HUD keeps its last position if that pivot is not
    /// cached yet.
    /// </summary>
    public void DisplayTargetHUD(Vector3 targetPos, bool display)
    {
        float range = 0f;
        if (display)
        {
            range = 60f;
            targetHUDRect.anchoredPosition = FollowPosition(targetPos);
        }
        else
        {
            range = 70;
            if (shipFPivot)
            {
                targetHUDRect.anchoredPosition = FollowPosition(shipFPivot.position);
            }
        }

        AnimateTargetHUD(range);
    }

    /// <summary>
    /// Returns early when the left bracket already sits at the requested spread, so per-frame calls
    /// do not restart the tween. Otherwise the previous tween is completed and all four brackets
    /// ease out to ±pos over 0.3 s.
    /// </summary>
    private void AnimateTargetHUD(float pos)
    {
        if (targetLeft.rectTransform.localPosition.x == -pos)
            return;
        hudOnSeq.Kill(true);
        hudOnSeq = DOTween.Sequence();
        hudOnSeq.Append(targetLeft.rectTransform.DOLocalMove(new Vector3(-pos, 0), 0.3f).SetEase(Ease.OutBack))
            .Join(targetRight.rectTransform.DOLocalMove(new Vector3(pos, 0), 0.3f).SetEase(Ease.OutBack))
            .Join(targetDown.rectTransform.DOLocalMove(new Vector3(0, -pos), 0.3f).SetEase(Ease.OutBack))
            .Join(targetUp.rectTransform.DOLocalMove(new Vector3(0, pos), 0.3f).SetEase(Ease.OutBack));
    }

    /// <summary>
    /// Snaps the brackets to the idle spread of 70 without animating.
    /// </summary>
    private void ResetHUDtarget()
    {
        float pos = 70;
        targetLeft.rectTransform.localPosition = new Vector3(-pos, 0);
        targetRight.rectTransform.localPosition = new Vector3(pos, 0);
        targetDown.rectTransform.localPosition = new Vector3(0, -pos);
        targetUp.rectTransform.localPosition = new Vector3(0, pos);
    }

    /// <summary>
    /// Stores the mission for later lookup and sets the goal for its type, with goal 0 for a
    /// finished mission. A second mission of the same type overwrites the goal, while
    /// GetMissionInfo keeps returning the first one added.
    /// </summary>
    public void InitializeTargetMission(DataMission dm)
    {
        dataMission.Add(dm);

        switch (dm.type)
        {
            case MissionType.Distance:
                targetDistance = dm.data.isFinished == 1 ? 0 : dm.target;
                break;
            case MissionType.Orbs:
                targetOrb = dm.data.isFinished == 1 ? 0 : dm.target;
                break;
            case MissionType.Sector:
                targetSector = dm.data.isFinished == 1 ? 0 : dm.target;
                break;
            case MissionType.Jump:
                targetJump = dm.data.isFinished == 1 ? 0 : dm.target;
                break;
            case MissionType.NearMiss:
                targetNearMiss = dm.data.isFinished == 1 ? 0 : dm.target;
                break;
            case MissionType.Multiplier:
                targetMultiplier = dm.data.isFinished == 1 ? 0 : dm.target;
                break;
        }
    }

    /// <summary>
    /// Grows the quest banner from zero height, slides the text in from the left with a popup
    /// sound, holds 1.5 s, slides the text out to the right and collapses the banner, 2.3 s in all.
    /// The last callback parks the text on the left again for the next time.
    /// </summary>
    public void ShowQuestCompleted()
    {
        Sequence seq = DOTween.Sequence();
        seq
            .Append(questNotifierRect.DOSizeDelta(notifierSize, 0.2f))
            .Append(txtQuestCompleted.rectTransform.DOAnchorPos(Vector2.zero, 0.2f).OnStart(() =>
            {
                AudioManager.Play("Popup", "SFX_Battle");
            }))
            .AppendInterval(1.5f)
            .Append(txtQuestCompleted.rectTransform.DOAnchorPos(new Vector2(2100, 0), 0.2f))
            .Append(questNotifierRect.DOSizeDelta(new Vector2(notifierSize.x, 0), 0.2f))
            .AppendCallback(() =>
            {
                txtQuestCompleted.rectTransform.anchoredPosition = new Vector2(-2100, 0);
            });
    }

    /// <summary>
    /// Looks up the mission of this type and reports the progress to MissionManager. It then plays
    /// the same banner sequence as ShowQuestCompleted on the mission notifier.
    /// </summary>
    public void ShowMissionCompleted(MissionType type, float progress)
    {
        DataMission dm = GetMissionInfo(type);
        txtMissionCompleted.text = string.Format("{0} - COMPLETED!", dm.description);
        MonoSingleton<MissionManager>.Instance.UpdateMission(dm, progress);
        Sequence seq = DOTween.Sequence();
        seq
            .Append(missionNotifierRect.DOSizeDelta(notifierSize, 0.2f))
            .Append(txtMissionCompleted.rectTransform.DOAnchorPos(Vector2.zero, 0.2f).OnStart(() =>
            {
                AudioManager.Play("Popup", "SFX_Battle");
            }))
            .AppendInterval(1.5f)
            .Append(txtMissionCompleted.rectTransform.DOAnchorPos(new Vector2(2100, 0), 0.2f))
            .Append(missionNotifierRect.DOSizeDelta(new Vector2(notifierSize.x, 0), 0.2f))
            .AppendCallback(() =>
            {
                txtMissionCompleted.rectTransform.anchoredPosition = new Vector2(-2100, 0);
            });
    }

    /// <summary>
    /// Returns the first registered mission of the given type, or null if none has been registered
    /// since the last Initialize.
    /// </summary>
    private DataMission GetMissionInfo(MissionType type)
    {
        DataMission dm = null;
        for (int i = 0; i < dataMission.Count; i++)
        {
            if (dataMission[i].type == type)
            {
                dm = dataMission[i];
                break;
            }
        }
        return dm;
    }

    /// <summary>
    /// Shows a bonus popup and adds 5,000 to additionalScore for a near miss or 10,000 for any
    /// other type. Earlier bonus sequences are completed first, so their score tween reaches its
    /// end value before this one reads additionalScore as its base. Back-to-back bonuses therefore
    /// add up and do not overwrite each other.
    /// </summary>
    public void DisplayStatusInfo(PowerupType type)
    {
        statusNearMiss.Kill(true);
        statusSeq.Kill(true);
        float addValue = type == PowerupType.NearMiss ? 5000f : 10000f;
        float currentAdded = addValue;
        float targetValue = additionalScore;
        txtStatus.text = string.Format("{0}!", GetPowerUpInfo(type));
        txtStatusInfo.text = string.Format("{0}", addValue);
        statusNearMiss = DOTween.Sequence();
        // Over 0.5 s the shown number counts down from the bonus to 0 while additionalScore climbs
        // by the same amount. The score text pulses to 1.3 with its x scale kept negative,
        // matching the (-1, 1, 1) scale it snaps back to. The status text rises to y -500 and is
        // reset to -525 at the end.
        statusNearMiss
        .Append(txtStatusInfo.DOFade(1, 0.2f))
            .Join(txtStatus.DOFade(1, 0.2f))
            .Insert(0.1f, txtStatus.rectTransform.DOAnchorPos(new Vector2(0, -500), 0.2f).SetEase(Ease.OutBack))
            .Join(txtScore.rectTransform.DOScale(new Vector3(-1.3f, 1.3f, 1.3f), 0.1f))
        .Append(DOTween.To(() => currentAdded, x => { currentAdded = x; SetStatusInfoText(type, currentAdded); }, 0, 0.5f).SetEase(Ease.Linear))
        .Join(DOTween.To(() => additionalScore, x => additionalScore = x, targetValue + addValue, 0.5f).SetEase(Ease.Linear)).AppendInterval(0.1f)
        .Append(txtStatusInfo.DOFade(0, 0.3f))
            .Join(txtStatus.DOFade(0, 0.3f))
            .Append(txtScore.rectTransform.DOScale(new Vector3(-1f, 1f, 1f), 0))
            .Append(txtStatus.rectTransform.DOAnchorPos(new Vector2(0, -525), 0f));
    }

    /// <summary>
    /// The type argument is unused; only the rounded value is shown.
    /// </summary>
    private void SetStatusInfoText(PowerupType type, float currentScore)
    {
        txtStatusInfo.text = string.Format("{0}", Mathf.RoundToInt(currentScore).ToString());
    }

    /// <summary>
    /// Collapses a marker line to 8 wide and 0 high and hides its label, the first child, by
    /// scaling it to zero.
    /// </summary>
    private void InitEndIndicator(Image imageEnd)
    {
        imageEnd.DOKill();
        imageEnd.rectTransform.sizeDelta = new Vector3(8, 0);
        imageEnd.rectTransform.GetChild(0).localScale = Vector3.zero;
    }

    /// <summary>
    /// Each Display method moves a marker to a world position and updates its label; the matching
    /// Animate method opens or closes that marker through AnimateEndLine.
    /// </summary>
    public void DisplayEndText(Vector3 position)
    {
        imgSectorEnd.rectTransform.anchoredPosition = FollowPosition(position);
    }

    public void AnimateEndText(bool onShowAnimation)
    {
        AnimateEndLine(onShowAnimation, imgSectorEnd);
    }

    public void DisplayLastRun(Vector3 position, float value)
    {
        // Setting Length to 0 clears the reused builder before formatting.
        lastrunSb.Length = 0;
        lastrunSb.AppendFormat("{0:n0}m ", Mathf.RoundToInt(value));
        imgLastRun.rectTransform.anchoredPosition = FollowPosition(position);
        txtLastRun.text = lastrunSb.ToString();
    }

    public void AnimateLastRunText(bool onShowAnimation)
    {
        AnimateEndLine(onShowAnimation, imgLastRun);
    }

    public void DisplayHighScore(Vector3 position, float value)
    {
        imgHighScore.rectTransform.anchoredPosition = FollowPosition(position);
        txtHighScore.text = string.Format("{0:n0}m ", Mathf.RoundToInt(value));
    }

    public void AnimateHighScoreText(bool onShowAnimation)
    {
        AnimateEndLine(onShowAnimation, imgHighScore);
    }

    /// <summary>
    /// Opening grows the line to 8×30 (8×60 for the high-score marker) in 0.2 s, then scales the
    /// label up in 0.3 s with a click sound. Closing shrinks the label first, then the line to 3×0.
    /// Tweens on the line's RectTransform are completed first, and the sequence runs on the fixed
    /// update.
    /// </summary>
    private void AnimateEndLine(bool onShowAnimation, Image imgToAnimate)
    {
        imgToAnimate.rectTransform.DOKill(true);
        Vector2 endSize = new Vector2(8, 30f);
        if (imgToAnimate == imgHighScore)
        {
            endSize.y = 60;
        }
        RectTransform rt = imgToAnimate.rectTransform;
        Transform txt = rt.GetChild(0);
        Sequence endSeq = DOTween.Sequence();
        endSeq.SetUpdate(UpdateType.Fixed);
        if (onShowAnimation)
        {
            endSeq
              .Append(rt.DOSizeDelta(endSize, 0.2f).SetEase(Ease.Linear))
              .Append(txt.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear).OnStart(OnAnimateStart));
        }
        else
        {
            endSeq
                .Append(txt.DOScale(Vector3.zero, 0.3f).SetEase(Ease.Linear))
                .Append(rt.DOSizeDelta(new Vector2(3f, 0), 0.2f).SetEase(Ease.Linear));
        }
    }

    private void OnAnimateStart()
    {
        AudioManager.Play("Click2", "SFX_Battle");
    }

    /// <summary>
    /// Raises the multiplier by one with a flash and a sound. The multiplier mission completes only
    /// when the new value equals its goal exactly.
    /// </summary>
    public void IncreaseMultiplier()
    {
        if (txtMultiplier)
        {
            multiplier++;
            AnimateMultiplier();
            txtMultiplier.text = string.Format("{0:n0}x ", Mathf.RoundToInt(multiplier));
            if (multiplier == targetMultiplier)
            {
                ShowMissionCompleted(MissionType.Multiplier, multiplier);
            }
        }
    }

    /// <summary>
    /// The flash grows to double size over 0.2 s and fades over 0.3 s. It then snaps back to 0.7
    /// alpha and zero scale, so every flash starts from the same state.
    /// </summary>
    private void AnimateMultiplier()
    {
        imgTxtMultiplierFX.DOKill(true);
        AudioManager.Play(stringMultiplierTime, "SFX_Battle", false, 0.1f);
        Sequence seq = DOTween.Sequence();
        seq
            .Append(imgTxtMultiplierFX.rectTransform.DOScale(Vector3.one * 2.0f, 0.2f))
            .Append(imgTxtMultiplierFX.DOFade(0f, 0.3f))
            .Append(imgTxtMultiplierFX.DOFade(0.7f, 0f))
            .Append(imgTxtMultiplierFX.rectTransform.DOScale(Vector3.zero, 0f));
    }

    /// <summary>
    /// Counts one orb in this view, in the level and player data and in GameManager, then moves the
    /// multiplier bar to orbCount / maxOrb. Example: the 7th orb since the last step fills the bar
    /// to 0.7; the 10th fills it to 1.0, and OnCompleteDoFill then raises the multiplier.
    /// </summary>
    public void UpdateCollectedOrbs()
    {
        orbCount++;
        dataController.levelData.orb++;
        dataController.playerData.orbCollected++;
        GameManager.orbs++;
        totalOrb++;

        // The orb goal is checked against GameManager.orbs, not this view's totals.
        if (GameManager.orbs == targetOrb)
            ShowMissionCompleted(MissionType.Orbs, GameManager.orbs);

        // Orbs collected while the magnet is active are also counted separately in GameManager.
        if (GameManager.isUsingMagnet)
        {
            GameManager.orbsWithRestriction++;
        }

        // Completing the previous fill runs its OnComplete before the new fill starts, and that
        // check sees the orbCount already raised above.
        imgMultiplierBar.DOKill(true);
        imgMultiplierBar.DOFillAmount(orbCount / maxOrb, 0.3f)
            .OnComplete(OnCompleteDoFill);

        if (isOrbUIshown)
        {
            AddOrbAnimation();
        }
        else
        {
            ShowOrbUI();
        }
    }

    /// <summary>
    /// A full bar has its count and fill cleared before IncreaseMultiplier runs, so the next orb
    /// starts a fresh bar.
    /// </summary>
    private void OnCompleteDoFill()
    {
        if (orbCount >= maxOrb)
        {
            orbCount = 0;
            imgMultiplierBar.fillAmount = 0;
            IncreaseMultiplier();
        }
    }

    /// <summary>
    /// Opens the orb display on the first orb after it was hidden. A running hide is completed, the
    /// line fills in 0.3 s, the count fades in, and the first added-orb popup follows.
    /// </summary>
    private void ShowOrbUI()
    {
        resetOrb.Kill(true);
        isOrbUIshown = true;
        orbLineCanvas.DOKill(true);
        orbLineCanvas.alpha = 1;
        imgOrbLine.fillAmount = 0;
        seqShowOrb = DOTween.Sequence();
        seqShowOrb.Append(imgOrbLine.DOFillAmount(1, 0.3f))
            .Insert(0.2f, txtOrbCount.DOFade(1, 0.2f)).AppendCallback(AddOrbAnimation);
    }

    /// <summary>
    /// Each orb restarts a 2 s timer that hides the orb display, so it stays up until 2 s after the
    /// last orb. Invoke and CancelInvoke find ResetOrbUI by its name, so that method must keep its
    /// name.
    /// </summary>
    private void AddOrbAnimation()
    {
        CancelInvoke("ResetOrbUI");
        txtAddedOrb.rectTransform.anchoredPosition = Vector2.zero;
        txtAddedOrb.DOFade(0, 0);
        orbLineCanvas.alpha = 1;
        seqAddOrb.Kill(true);
        seqAddOrb = DOTween.Sequence();
        // The total is rewritten once the popup has faded in, while the added-orb text rises 40
        // units.
        seqAddOrb.Append(txtAddedOrb.DOFade(1, 0.2f).OnComplete(() =>
        {
            txtOrbCount.text = string.Format("{0} ORBS", totalOrb);
        }))
            .Join(txtAddedOrb.rectTransform.DOAnchorPos(new Vector2(0, 40), 0.3f)).Append(txtAddedOrb.DOFade(0, 0.2f));
        Invoke("ResetOrbUI", 2f);
    }

    /// <summary>
    /// Fades the count out and empties the orb line from 0.2 s. Only after that does it clear
    /// isOrbUIshown, which lets ShowOrbUI open the display again.
    /// </summary>
    private void ResetOrbUI()
    {
        resetOrb = DOTween.Sequence();
        resetOrb.Append(txtOrbCount.DOFade(0, 0.3f))
            .Insert(0.2f, imgOrbLine.DOFillAmount(0, 0.3f)).AppendCallback(() =>
            {
                isOrbUIshown = false;
            });
    }

    /// <summary>
    /// Both sliders show the fraction of the sector covered, clamped to 0..1. For example, 750 of
    /// 1,000 gives 0.75, and any distance past the end stays at 1.
    /// </summary>
    public void UpdateSectorProgress(float shipDistance, float sectorDistance)
    {
        var value = shipDistance / sectorDistance;
        value = Mathf.Clamp(value, 0, 1);

        leftOrbSlider.value = value;
        rightOrbSlider.value = value;
    }

    /// <summary>
    /// Both sliders are always set to the same value, so reading the left one is enough.
    /// </summary>
    public float GetSectorProgressValue()
    {
        return leftOrbSlider.value;
    }

    /// <summary>
    /// Marks a finished sector: the slider handles fade out, the multiplier flash punches and
    /// fades, and 2 s later ResetSectorBar empties both sliders and restores the alphas.
    /// </summary>
    public void AnimateOnCompleteSector()
    {
        leftSliderParticle.Stop(true);
        rightSliderParticle.Stop(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(hudLeft.DOFade(0f, 0.2f)).Join(hudRight.DOFade(0f, 0.2f)).
            Join(imgMultiplierFX.rectTransform.DOPunchScale(Vector3.one * 3f, 0.3f, 5, 1)).
          Insert(0.28f, imgMultiplierFX.DOFade(0f, 0.2f)).AppendInterval(2f).
            AppendCallback(ResetSectorBar);

        AudioManager.Play("SectorFinished", "SFX_Battle");
    }

    /// <summary>
    /// With false, both particle systems and their children are stopped and their objects
    /// deactivated; true returns at once.
    /// </summary>
    public void PlaySliderParticle(bool isPlay)
    {
        if (isPlay)
        {
            return;
        }
        else
        {
            leftSliderParticle.Stop(true);
            rightSliderParticle.Stop(true);
            leftSliderParticle.gameObject.SetActive(false);
            rightSliderParticle.gameObject.SetActive(false);
        }
    }

    private void ResetSectorBar()
    {
        animateOnCompleteSector = false;
        leftOrbSlider.value = 0;
        rightOrbSlider.value = 0;
        hudLeft.DOFade(1, 0);
        hudRight.DOFade(1, 0);
        imgMultiplierFX.DOFade(1, 0);
    }

    /// <summary>
    /// For Boost, Magnet and Invincible, a new pickup completes the icon's running sequence, which
    /// removes the icon from the layout and disables its mask. A fresh sequence then starts with
    /// the full duration.
    /// </summary>
    public void ShowPowerupInfo(PowerupType type, float duration)
    {
        switch (type)
        {
            case PowerupType.Boost:
                seqBoost.Kill(true);
                seqBoost = DOTween.Sequence();
                AnimatePowerup(imgBoost.rectTransform, duration, ref seqBoost);
                break;
            case PowerupType.Magnet:
                seqMagnet.Kill(true);
                seqMagnet = DOTween.Sequence();
                AnimatePowerup(imgMagnet.rectTransform, duration, ref seqMagnet);
                break;
            case PowerupType.Invincible:
                seqInvi.Kill(true);
                seqInvi = DOTween.Sequence();
                AnimatePowerup(imgInvinsible.rectTransform, duration, ref seqInvi);
                break;
            // Jump pickups change nothing while the power quest is finished. Otherwise, a pickup
            // when no icon tween is running raises the count and animates the icon. Pickups during
            // that tween only raise the count and update its text.
            case PowerupType.Jump:
                if (MonoSingleton<QuestManager>.Instance.powerQuestFinished == 0 && !isAnimating)
                {
                    GameManager.jumpPowerUpCount++;
                    isAnimating = true;
                }
                else
                {
                    if (MonoSingleton<QuestManager>.Instance.powerQuestFinished == 0)
                        txtjumpCount.text = string.Format("x{0}", ++GameManager.jumpPowerUpCount);
                    return;
                }

                if (GameManager.jumpPowerUpCount > 0)
                {
                    txtjumpCount.text = string.Format("x{0}", GameManager.jumpPowerUpCount);
                    // A count of 1 pops the hidden icon in; a higher count bounces it from 1.2
                    // back to its current scale. In both cases isAnimating clears when the tween
                    // ends.
                    if (GameManager.jumpPowerUpCount == 1)
                    {
                        imgJump.rectTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            isAnimating = false;
                        });
                    }
                    else
                    {
                        imgJump.rectTransform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBack).From().OnComplete(() =>
                        {
                            isAnimating = false;
                        });
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Shows the given count. The icon shrinks away once GameManager's count is 0; otherwise it
    /// bounces from 0.9.
    /// </summary>
    public void UpdateJumpCount(float count)
    {
        txtjumpCount.text = string.Format("x{0}", count);
        if (GameManager.jumpPowerUpCount == 0)
        {
            imgJump.rectTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            imgJump.rectTransform.DOScale(Vector3.one * 0.9f, 0.2f).SetEase(Ease.OutBack).From();
        }
    }

    /// <summary>
    /// Child 1 of the icon is a masked overlay that slides from the centre to (-96, -96) over the
    /// powerup's duration, while the first Text under the icon counts down to 0. The icon scales in
    /// for 0.3 s before and out for 0.3 s after, so the sequence lasts duration + 0.6 s. At the end
    /// the overlay returns to the centre, the icon leaves the layout and the mask is disabled.
    /// </summary>
    private void AnimatePowerup(RectTransform t, float duration, ref Sequence seq)
    {
        RectTransform rt = t.GetChild(1).GetComponent<RectTransform>();
        SoftMaskScript softMask = rt.GetComponent<SoftMaskScript>();
        softMask.enabled = true;
        Text timer = t.transform.GetComponentInChildren<Text>();
        SetPowerupPosition(t);
        float currentTime = duration;
        rt.anchoredPosition = Vector2.zero;
        seq.Append(t.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                    .Append(DOTween.To(() => currentTime, x => { currentTime = x; SetPowerupTime(currentTime, timer); },
                    0, duration).SetEase(Ease.Linear)).
          Join(rt.DOAnchorPos(new Vector2(-96, -96), duration))
          .Append(t.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack)).Append(rt.DOAnchorPos(Vector3.zero, 0)).AppendCallback(() =>
          {
              activePowerups.Remove(t);
              softMask.enabled = false;
          });
    }

    /// <summary>
    /// Lays out active icons from powerupInitPos in 130-unit steps, in activation order. For
    /// example, with a start x of 100, three icons sit at 100, 230 and 360. Gaps left by finished
    /// icons are only closed on the next call.
    /// </summary>
    private void SetPowerupPosition(RectTransform t)
    {
        if (!activePowerups.Contains(t))
        {
            activePowerups.Add(t);
        }

        float initPos = powerupInitPos.x;
        for (int i = 0; i < activePowerups.Count; i++)
        {
            activePowerups[i].anchoredPosition = new Vector2(initPos, powerupInitPos.y);
            initPos += 130f;
        }
    }

    /// <summary>
    /// Shows seconds with two decimals, for example 3.456 as "3.46 ".
    /// </summary>
    public void SetPowerupTime(float value, Text txtTimer)
    {
        txtTimer.text = string.Format("{0:0.00} ", value);
    }

    /// <summary>
    /// Returns null for any type not listed.
    /// </summary>
    private string GetPowerUpInfo(PowerupType type)
    {
        switch (type)
        {
            case PowerupType.Invincible:
                return "INVINCIBLE";
            case PowerupType.Magnet:
                return "MAGNET";
            case PowerupType.Boost:
                return "BOOST";
            case PowerupType.NearMiss:
                return "NEAR MISS";
            case PowerupType.Overtake:
                return "OVERTAKE";
            case PowerupType.Jump:
                return "JUMP";
        }
        return null;
    }

    /// <summary>
    /// Saves the run's distance and multiplier to the level data and sets the player's last run. It
    /// updates the best ship distance, highest multiplier and highest score wherever they are
    /// beaten, and copies distance and multiplier to GameManager. Returns true only when
    /// shipDistance beats the stored best. The HUD distance, not shipDistance, is saved as the last
    /// run score.
    /// </summary>
    public bool SetFinalScore(float shipDistance)
    {
        LevelData levelData = dataController.levelData;
        PlayerData playerData = dataController.playerData;
        bool isNewBestDistance = false;

        levelData.distance = this.distance;
        levelData.multiplier = this.multiplier;

        playerData.lastRunScore = this.distance;
        if (shipDistance > playerData.shipBestDistance)
        {
            playerData.shipBestDistance = shipDistance;
            isNewBestDistance = true;
        }

        if (multiplier > playerData.maxMultiplier)
        {
            playerData.maxMultiplier = multiplier;
        }

        if (totalScore > playerData.highestScore)
        {
            playerData.highestScore = totalScore;
        }

        playerData.shipLastPosition = shipDistance;
        GameManager.mulitplier = multiplier;
        GameManager.distance = distance;

        return isNewBestDistance;
    }

    /// <summary>
    /// Converts a world position to an anchored position measured from the canvas centre. The
    /// viewport coordinates (0 to 1) are scaled by the canvas size and shifted back by half of it.
    /// Example: on a 1920×1080 canvas, viewport (0.75, 0.5) maps to (480, 0). The result suits
    /// elements anchored at the canvas centre.
    /// </summary>
    public Vector2 FollowPosition(Vector3 pos)
    {
        Vector2 ViewportPosition = mainCamera.WorldToViewportPoint(pos);
        Vector2 WorldObject_ScreenPosition = new Vector2(((ViewportPosition.x * ingameCanvasRect.sizeDelta.x) - (ingameCanvasRect.sizeDelta.x * 0.5f)),
                     ((ViewportPosition.y * ingameCanvasRect.sizeDelta.y) - (ingameCanvasRect.sizeDelta.y * 0.5f)));
        return WorldObject_ScreenPosition;
    }

    /// <summary>
    /// Eases the panel's yaw toward -5 degrees per unit of rotation, covering a fraction
    /// fixedDeltaTime × 5 of the remaining angle each call. With a 0.02 s fixed step that is 10%
    /// per call, so rotation 2 approaches -10 degrees gradually.
    /// </summary>
    public void RotateInGamePanel(float rotation)
    {
        if (ingameRect)
            ingameRect.localRotation = Quaternion.Lerp(ingameRect.localRotation, Quaternion.Euler(new Vector3(0, rotation * -5f, 0)),
                Time.fixedDeltaTime * 5f);
    }
}

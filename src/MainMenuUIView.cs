/*
 * Drives the main-menu screen: it finds its panels, buttons and texts by name once in Awake, then
 * opens, closes and refreshes them when outside code calls its public setters. Each overlay panel
 * (settings, rewards, ship selection, donate) goes through SetOverlayCanvasState, which blurs the
 * scene, tweens Time.timeScale to zero and swaps which raycaster takes input. The four in-menu
 * panels (world, profile, quests, missions) expand by moving their sibling panels under a shared
 * fade group, fading that group out and growing the chosen panel. Most transitions share the
 * isAnimating flag: a call made while it is set is dropped rather than queued, and tween
 * completion callbacks clear it. Button listeners are attached in OnEnable and removed in
 * OnDisable, while leaderboard and mission rows are created at runtime from Resources prefabs and
 * kept for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Bingo;
using Bingo.Utility;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// A MonoBehaviour view with no game rules of its own; it only reads settings, quest, time and ship
/// data from singleton managers and writes that data into UI components it found during Awake.
/// </summary>
public class MainMenuUIView : EMonoBehaviour
{
#region Public Enumerators

  /// <summary>
  /// Selects which leaderboard panel, list, element array and loader a method works on. Where a
  /// switch handles this type, its default branch goes the same way as Friends.
  /// </summary>
  public enum LeaderboardType
  {
    Friends,
    Global
  }

#endregion

#region Public Properties

  /// <summary>
  /// Assigning a new value starts a cross-fade between the two leaderboard panels. The assignment
  /// is ignored entirely while isAnimating is set, so the stored type and the visible panel stay in
  /// step.
  /// </summary>
  public LeaderboardType leaderboardType
  {
    get { return _leaderboardType; }

    set
    {
      if (!isAnimating)
      {
        _leaderboardType = value;
        UpdateLeaderboardUI();
      }
    }
  }

  /// <summary>
  /// Assigned from the "FBConnect" button in Awake and exposed read-only so outside code can add
  /// its own handlers.
  /// </summary>
  public Button facebookButton { get; private set; }

#endregion

#region Private Variable

  /// <summary>
  /// Length in seconds of the whole-view fade/scale in SetUIState and of the fade group's fade in
  /// the expand/collapse methods.
  /// </summary>
  [SerializeField]
  private float showDuration = 0.8f;
  /// <summary>
  /// Cross-fade time in seconds used by UpdateLeaderboardUI when switching leaderboard panels.
  /// </summary>
  [SerializeField]
  private float leaderboardChangeDuration = 0.6f;

  /// <summary>
  /// Awake uses these counts to size the element arrays and Start uses them to create the same
  /// number of rows, so they must not change between Awake and Start or the arrays and the row loop
  /// will disagree.
  /// </summary>
  public int leaderboardFriendsCount = 50;
  public int leaderboardGlobalCount = 50;

  /// <summary>
  /// Pools of expanded-view mission rows. PopulateMissionsList reuses them, adds to them and hides
  /// any extras, so they only grow.
  /// </summary>
  private List<MissionElement> expandedPendingMissions = new List<MissionElement>();
  private List<MissionElement> expandedCompletedMissions = new List<MissionElement>();

  /// <summary>
  /// Local Y positions for the quest selection slider, indexed by quest type index;
  /// SetQuestSelection only accepts indexes 0 to 2.
  /// </summary>
  private int[] pos = { 302, -23, -353 };

  /// <summary>
  /// Highlight and dimmed colours for the weekly world track. SetWorldIndicator uses them for
  /// lines, labels and bonus boxes, and with initialize set it assigns selectDay again to the same
  /// value.
  /// </summary>
  private Color selectDay = new Color(0.68f, 0.9f, 0.35f, 1);
  private Color notSelectDay = new Color(0.23f, 0.24f, 0.25f, 1);

  /// <summary>
  /// Blur component on the canvas camera; SetOverlayCanvasState tweens it in and out, and Start
  /// turns it off.
  /// </summary>
  private BlurCustom blur;
  private Canvas mainMenuCanvas;
  private GameObject mainMenuCamera;
  private Camera mainMenuCanvasCamera;

  /// <summary>
  /// CanvasGroup on this object. It fades the whole main menu and is set to alpha 0 in Awake so the
  /// menu starts hidden until SetUIState(true).
  /// </summary>
  private CanvasGroup canvasGroup;
  private GraphicRaycaster mainRaycaster;
  /// <summary>
  /// Lookups under this view's GameObject, indexed by string keys; Awake resolves almost every
  /// main-menu reference through these.
  /// </summary>
  private Collection<CanvasGroup> canvasGroups;
  private Collection<RectTransform> rectTransforms;
  private Collection<ScrollRect> scrollRects;
  private Collection<Button> buttons;

  /// <summary>
  /// Separate canvas for the modal panels. It is only active while an overlay panel is shown, and
  /// its raycaster is switched against mainRaycaster.
  /// </summary>
  private GameObject overlayCanvas;
  private GraphicRaycaster overlayRaycaster;
  private Collection<CanvasGroup> overlayCanvasGroups;
  private Collection<RectTransform> overlayRectTransforms;
  private Collection<ScrollRect> overlayScrollRects;
  private Collection<Button> overlayButtons;

  /// <summary>
  /// Container that the expand methods temporarily move the other three main panels into, so a
  /// single fade and scale hides all of them at once.
  /// </summary>
  private RectTransform fadeRectTransform;
  private CanvasGroup fadeGroup;

  private RectTransform profilePanel;
  private RawImage profilePic;
  private Text profileNameText;
  private Text rankText;
  private Text statsText;
  private Text classLetter;
  private Image rankBadge;

  private CanvasGroup questsGroup;
  private RectTransform questsRectTransform;
  private CanvasGroup questsNormalGroup;
  private CanvasGroup questsExpandedGroup;
  private Button questsButton;
  private Button questsCloseButton;
  /// <summary>
  /// Size of the quests panel as laid out in the scene, saved in Awake so collapsing can tween back
  /// to it after expanding to 1950x1075.
  /// </summary>
  private Vector2 questsNormalSizeDelta;

  public QuestInfoElement currentQuestElement;
  public QuestInfoElement masteryQuestElement;
  public QuestInfoElement powerQuestElement;
  public QuestInfoElement destructionQuestElement;

  /// <summary>
  /// Highlight bar in the expanded quest view, moved to a Y value taken from pos.
  /// </summary>
  private RectTransform questSelectionSlider;

  private CanvasGroup leaderboardFriendsPanel;
  private CanvasGroup leaderboardGlobalPanel;
  private ScrollRect leaderboardFriendsList;
  private ScrollRect leaderboardGlobalList;
  /// <summary>
  /// Rows created in Start, indexed by zero-based rank; SetLeaderboardElement fills them in.
  /// </summary>
  private LeaderboardElement[] leaderboardFriendsElements;
  private LeaderboardElement[] leaderboardGlobalElements;

  private CanvasGroup facebookPrompt;
  private CanvasGroup leaderboardFriendsLoader;
  private CanvasGroup leaderboardGlobalLoader;
  private CanvasGroup leaderboardGlobalError;
  public Button leaderboardGlobalErrorButton;

  /// <summary>
  /// Backing field for leaderboardType; it defaults to Friends, which is the panel Awake shows.
  /// </summary>
  private LeaderboardType _leaderboardType;

  private CanvasGroup missionsGroup;
  private RectTransform missionsRectTransform;
  private CanvasGroup missionsNormalGroup;
  private CanvasGroup missionsExpandedGroup;
  private Button missionsButton;
  private Button missionsCloseButton;
  private Vector2 missionsNormalSizeDelta;
  /// <summary>
  /// Rows in the compact mission view and in the expanded view's current-missions section, taken in
  /// hierarchy order by GetComponentsInChildren.
  /// </summary>
  private MissionElement[] missions;
  private MissionElement[] expandedCurrentMissions;
  private ScrollRect pendingMissionsList;
  private ScrollRect completedMissionsList;

  private Text worldIDText;
  private Text worldTimerText;

  private Text expandedWorldIDText;
  private Text expandedWorldTimerText;

  private CanvasGroup worldGroup;
  private RectTransform worldRectTransform;
  private CanvasGroup worldNormalGroup;
  private CanvasGroup worldExpandedGroup;
  private Button worldButton;
  private Button worldCloseButton;
  private Vector2 worldNormalSizeDelta;
  private Slider worldSlider;
  private RectTransform worldParentLine;
  /// <summary>
  /// One image per child of LineParent, and one label for each child except the last, because Awake
  /// skips the "Text" lookup on the final child.
  /// </summary>
  private Image[] worldLine;
  private Text[] worldText;
  private Image worldImageOrbs, worldImageFree;
  private Text worldTextOrbs, worldTextFree;
  private RectTransform worldConnectionError;

  private CanvasGroup settingsGroup;
  private RectTransform settingsPanel;
  private Button settingsCloseButton;
  private Button settingsButton;
  private Slider settingsBgmSlider;
  private Slider settingsSfxSlider;
  private ToggleGroup settingsControlToggleGroup;
  private Toggle settingsTapControlToggle;
  private Toggle settingsTiltControlToggle;
  private Toggle settingsEnableRecordingToggle;
  private RectTransform settingsFeaturesPanel;

  private CanvasGroup rewardsGroup;
  private RectTransform rewardsPanel;
  private Button rewardsCloseButton;
  private Button rewardsButton;
  private Text textRewardNotifier;
  private RectTransform rectRewardNotifier;
  private Text textDailyRewardNotifier;
  private RectTransform rectDailyRewardNotifier;
  public RewardElement rewardElement;
  private CanvasGroup shipSelectionGroup;
  private RectTransform shipSelectionPanel;
  private Button shipSelectionCloseButton;
  private Button shipSelectionButton;
  public ShipSelectionElement shipSelectionElement;

  private CanvasGroup donateGroup;
  private RectTransform donatePanel;
  private Button donateCloseButton;
  private Button donateButton;
  private Button donateButton01;
  private Button donateButton02;
  private Button donateButton03;

  private CanvasGroup profileGroup;
  private RectTransform profileRectTransform;
  private CanvasGroup profileNormalGroup;
  private CanvasGroup profileExtendedGroup;
  private Button profileCloseButton;
  private Button profileButton;
  private Vector2 profileNormalSizeDelta;
  private RectTransform profileStat;
  private RectTransform profileExtendedStat;
  private RawImage profileExtendedPic;
  private Text profileExtendedNameText;
  private Image rankExtendedBadge;

  private MainStateView mainStateView;

  /// <summary>
  /// Shared lock for UI transitions. A guarded method returns at once while it is true, and the
  /// callback that ends the transition sets it back to false. It is serialized so it can be watched
  /// in the Inspector.
  /// </summary>
  [SerializeField]
  private bool isAnimating;
#endregion

#region Unity Functions

  /// <summary>
  /// Caches every reference before OnEnable runs, because OnEnable attaches listeners to these
  /// buttons. The string keys must match object names in the scene, otherwise the lookups fail
  /// here.
  /// </summary>
  void Awake()
  {
    // The quest-completed listener is added in Awake, not OnEnable, so it is added once and stays
    // registered while the view is disabled.
    Messenger.AddListener<GameEventTags>(GameEventTags.ONCOMPLETEDQUEST, OnQuestCompleted);
    mainStateView = GetComponentInParent<MainStateView>();

    canvasGroup = GetComponent<CanvasGroup>();
    // Starts the view fully transparent; SetUIState(true) fades it in later.
    canvasGroup.alpha = 0;

    canvasGroups = new Collection<CanvasGroup>(gameObject);
    rectTransforms = new Collection<RectTransform>(gameObject);
    scrollRects = new Collection<ScrollRect>(gameObject);
    buttons = new Collection<Button>(gameObject);

    // Both the blur and the canvas camera live on the object named "MainMenuCanvasCamera".
    blur = GameObject.Find("MainMenuCanvasCamera").GetComponent<BlurCustom>();
    mainMenuCanvas = GameObject.Find("MainMenuCanvas").GetComponent<Canvas>();
    mainMenuCanvasCamera = GameObject.Find("MainMenuCanvasCamera").GetComponent<Camera>();

    overlayCanvas = GameObject.Find("OverlayCanvas");
    mainMenuCamera = GameObject.Find("MainMenu3DCamera");

    overlayCanvasGroups = new Collection<CanvasGroup>(overlayCanvas);
    overlayRectTransforms = new Collection<RectTransform>(overlayCanvas);
    overlayScrollRects = new Collection<ScrollRect>(overlayCanvas);
    overlayButtons = new Collection<Button>(overlayCanvas);

    mainRaycaster = mainMenuCanvas.GetComponent<GraphicRaycaster>();
    overlayRaycaster = overlayCanvas.GetComponent<GraphicRaycaster>();

    leaderboardFriendsPanel = canvasGroups["Friends"];
    leaderboardGlobalPanel = canvasGroups["Global"];
    leaderboardFriendsList = scrollRects["LBFriendsList"];
    leaderboardGlobalList = scrollRects["LBGlobalList"];
    // The arrays are only allocated here; Start creates the row objects and stores them in these
    // arrays.
    leaderboardFriendsElements = new LeaderboardElement[leaderboardFriendsCount];
    leaderboardGlobalElements = new LeaderboardElement[leaderboardGlobalCount];

    facebookPrompt = canvasGroups["Facebook"];
    leaderboardFriendsLoader = canvasGroups["FriendsLoader"];
    leaderboardGlobalLoader = canvasGroups["GlobalLoader"];
    // Loaders and the global error panel start invisible; SetLoaderState and ShowLeaderboardError
    // fade them in when needed.
    leaderboardFriendsLoader.alpha = 0;
    leaderboardGlobalLoader.alpha = 0;
    leaderboardGlobalError = canvasGroups["GlobalError"];
    leaderboardGlobalError.alpha = 0;
    leaderboardGlobalErrorButton = buttons["GlobalError"];

    facebookButton = buttons["FBConnect"];

    profilePanel = rectTransforms["PlayerProfile"];
    profilePic = profilePanel.Find("ProfilePic").GetComponent<RawImage>();
    profileNameText = profilePanel.Find("ProfileName").GetComponent<Text>();
    rankText = profilePanel.Find("PilotClass/ProfileClassLetter").GetComponent<Text>();
    rankBadge = rectTransforms["Badge"].GetComponent<Image>();
    classLetter = rectTransforms["ProfileClassLetter"].GetComponent<Text>();

    fadeGroup = canvasGroups["FadeGroup"];
    fadeRectTransform = rectTransforms["FadeGroup"];

    questsGroup = canvasGroups["Quests"];
    questsRectTransform = rectTransforms["Quests"];
    questsNormalGroup = canvasGroups["CurrentQuest"];
    questsExpandedGroup = canvasGroups["ExpandedQuestView"];
    questsButton = buttons["CurrentQuest"];
    questsCloseButton = buttons["ButtonQuestExit"];
    // The sizes set in the editor are recorded before any expand tween changes them, since the
    // collapse path tweens back to these values.
    questsNormalSizeDelta = questsRectTransform.sizeDelta;
    questSelectionSlider = rectTransforms["SelectedSlider"];

    missionsGroup = canvasGroups["Missions"];
    missionsRectTransform = rectTransforms["Missions"];
    missionsNormalGroup = canvasGroups["CurrentMission"];
    missionsExpandedGroup = canvasGroups["ExpandedMissionView"];
    missionsButton = buttons["CurrentMission"];
    missionsCloseButton = buttons["ButtonMissionExit"];
    missionsNormalSizeDelta = missionsRectTransform.sizeDelta;
    missions = rectTransforms["CurrentMission"].GetComponentsInChildren<MissionElement>();
    expandedCurrentMissions = rectTransforms["ExpandedCurrentMissions"].GetComponentsInChildren<MissionElement>();
    pendingMissionsList = scrollRects["PendingMissionsList"];
    completedMissionsList = scrollRects["CompletedMissionsList"];

    currentQuestElement = rectTransforms["CurrentQuest"].GetComponent<QuestInfoElement>();
    masteryQuestElement = rectTransforms["QuestMastery"].GetComponent<QuestInfoElement>();
    powerQuestElement = rectTransforms["QuestPower"].GetComponent<QuestInfoElement>();
    destructionQuestElement = rectTransforms["QuestDestruction"].GetComponent<QuestInfoElement>();

    textRewardNotifier = rectTransforms["TextRewardNotifier"].GetComponent<Text>();
    rectRewardNotifier = rectTransforms["CollectRewardNotifier"];

    settingsButton = buttons["ButtonSettings"];
    settingsPanel = overlayRectTransforms["Settings"];
    settingsGroup = overlayCanvasGroups["Settings"];
    settingsCloseButton = overlayButtons["ButtonSettingsExit"];

    // Controls inside the settings panel are reached by child path, so they depend on the
    // overlay's hierarchy rather than on the collection keys.
    settingsBgmSlider = settingsPanel.Find("SettingsView/Volume/BGM/Slider").GetComponent<Slider>();
    settingsSfxSlider = settingsPanel.Find("SettingsView/Volume/SFX/Slider").GetComponent<Slider>();
    settingsControlToggleGroup = settingsPanel.Find("SettingsView/Controls/ControlMethod").GetComponent<ToggleGroup>();
    settingsTapControlToggle = settingsControlToggleGroup.transform.Find("TapToggle").GetComponent<Toggle>();
    settingsTiltControlToggle = settingsControlToggleGroup.transform.Find("TiltToggle").GetComponent<Toggle>();
    settingsFeaturesPanel = settingsPanel.Find("SettingsView/Features").GetComponent<RectTransform>();
    settingsEnableRecordingToggle = settingsFeaturesPanel.Find("Record/EnableRecording").GetComponent<Toggle>();

    rewardsButton = buttons["ButtonRewards"];
    rewardsPanel = overlayRectTransforms["Rewards"];
    rewardsGroup = overlayCanvasGroups["Rewards"];
    rewardsCloseButton = overlayButtons["ButtonRewardsExit"];
    rewardElement = rewardsPanel.GetComponent<RewardElement>();

    rectDailyRewardNotifier = overlayRectTransforms["DailyRewardNotifier"];
    textDailyRewardNotifier = overlayRectTransforms["TextDailyReward"].GetComponent<Text>();

    worldIDText = rectTransforms["WorldIDValue"].GetComponent<Text>();
    worldTimerText = rectTransforms["NewWorldTimer"].GetComponent<Text>();

    expandedWorldIDText = rectTransforms["ExpandedWorldIDValue"].GetComponent<Text>();
    expandedWorldTimerText = rectTransforms["ExpandedNewWorldTimer"].GetComponent<Text>();

    shipSelectionButton = buttons["ButtonShip"];
    shipSelectionGroup = overlayCanvasGroups["ShipSelection"];
    shipSelectionPanel = overlayRectTransforms["ShipSelection"];
    shipSelectionCloseButton = overlayButtons["ButtonSelectionExit"];
    shipSelectionElement = overlayRectTransforms["ShipSelection"].GetComponent<ShipSelectionElement>();

    profileGroup = canvasGroups["Profile"];
    profileRectTransform = rectTransforms["Profile"];
    profileNormalGroup = canvasGroups["CurrentProfileView"];
    profileExtendedGroup = canvasGroups["ExpandedProfileView"];
    profileNormalSizeDelta = profileRectTransform.sizeDelta;
    profileStat = rectTransforms["ProfileStats"];
    profileExtendedStat = rectTransforms["ExpandedStats"];
    profileCloseButton = buttons["ButtonProfileExit"];
    profileButton = buttons["CurrentProfileView"];
    profileExtendedPic = rectTransforms["ProfilePicExtended"].GetComponent<RawImage>();
    profileExtendedNameText = rectTransforms["ProfileNameExtended"].GetComponent<Text>();
    rankExtendedBadge = rectTransforms["BadgeExtended"].GetComponent<Image>();

    worldGroup = canvasGroups["World"];
    worldRectTransform = rectTransforms["World"];
    worldNormalGroup = canvasGroups["CurrentWorld"];
    worldExpandedGroup = canvasGroups["ExpandedWorldView"];
    worldButton = buttons["CurrentWorld"];
    worldCloseButton = buttons["ButtonWorldExit"];
    worldNormalSizeDelta = worldRectTransform.sizeDelta;
    worldSlider = rectTransforms["WeekSlider"].GetComponent<Slider>();
    worldParentLine = rectTransforms["LineParent"];
    // For N children under LineParent: worldLine gets N entries and worldText N-1. For example 8
    // children give 8 lines and 7 labels, and the last child needs no "Text" child.
    worldLine = new Image[worldParentLine.childCount];
    worldText = new Text[worldParentLine.childCount-1];

    for (int i = 0; i < worldParentLine.childCount; i++)
    {
      Transform tr = worldParentLine.GetChild(i);
      worldLine[i] = tr.GetComponent<Image>();
      if (i < worldParentLine.childCount - 1)
      {
        worldText[i] = tr.transform.Find("Text").GetComponent<Text>();
      }
    }

    worldImageOrbs = rectTransforms["ImageOrbsBox"].GetComponent<Image>();
    worldImageFree = rectTransforms["ImageFreeBox"].GetComponent<Image>();
    worldTextOrbs = rectTransforms["TextOrbBonus"].GetComponent<Text>();
    worldTextFree = rectTransforms["TextFreeBonus"].GetComponent<Text>();
    worldConnectionError = rectTransforms["ConnectionError"];

    donateGroup = overlayCanvasGroups["Donate"];
    donatePanel = overlayRectTransforms["Donate"];
    donateCloseButton = overlayButtons["ButtonDonateExit"];
    donateButton = overlayButtons["BtnDonate"];
    donateButton01 = overlayButtons["Donate1"];
    donateButton02 = overlayButtons["Donate2"];
    donateButton03 = overlayButtons["Donate3"];
    // Shows the default Friends panel and writes the stored world seed before the first frame.
    UpdateLeaderboardUI();
    UpdateWorldUI();
  }

  /// <summary>
  /// Each listener here is a new lambda, so OnDisable has to clear them with RemoveAllListeners;
  /// otherwise a disable/enable cycle would register each handler twice.
  /// </summary>
  void OnEnable()
  {
    questsButton.onClick.AddListener(() => SetQuestsExpandState(true));
    questsCloseButton.onClick.AddListener(() => SetQuestsExpandState(false));
    missionsButton.onClick.AddListener(() => SetMissionsExpandState(true));
    missionsCloseButton.onClick.AddListener(() => SetMissionsExpandState(false));

    settingsButton.onClick.AddListener(() => SetSettingsState(true));
    settingsCloseButton.onClick.AddListener(() => SetSettingsState(false));

    // Slider and toggle changes go straight to SettingsController as the user drags or clicks.
    // SetSettingsState fills these controls from SettingsController when the panel opens.
    settingsBgmSlider.onValueChanged.AddListener((val) => SettingsController.UpdateBGMVolume(val));
    settingsSfxSlider.onValueChanged.AddListener((val) => SettingsController.UpdateSFXVolume(val));
    // Only the tap toggle reports its state; the tilt toggle shares its ToggleGroup, so choosing
    // tilt switches tap off and sends false.
    settingsTapControlToggle.onValueChanged.AddListener((val) => SettingsController.UpdateControlMethod(val));
    settingsEnableRecordingToggle.onValueChanged.AddListener((val) => SettingsController.UpdateEnableRecording(val));

    rewardsButton.onClick.AddListener(() => SetRewardsState(true));
    rewardsCloseButton.onClick.AddListener(() => SetRewardsState(false));

    shipSelectionButton.onClick.AddListener(() => SetShipSelectionState(true));
    shipSelectionCloseButton.onClick.AddListener(() => SetShipSelectionState(false));

    profileButton.onClick.AddListener(() => SetProfileExpandState(true));
    profileCloseButton.onClick.AddListener(() => SetProfileExpandState(false));

    worldButton.onClick.AddListener(() => SetWorldExpandState(true));
    worldCloseButton.onClick.AddListener(() => SetWorldExpandState(false));

    donateButton.onClick.AddListener(() => SetDonateState(true));
    donateCloseButton.onClick.AddListener(() => SetDonateState(false));

    // Each donate button starts a store purchase with its own product id.
    donateButton01.onClick.AddListener(() => Donate("sss_iap1"));
    donateButton02.onClick.AddListener(() => Donate("sss_iap2"));
    donateButton03.onClick.AddListener(() => Donate("sss_iap3"));

    // These buttons go through the leaderboardType setter, so a press during an animation does
    // nothing.
    buttons["LBGlobal"].onClick.AddListener(() => leaderboardType = LeaderboardType.Global);
    buttons["LBFriends"].onClick.AddListener(() => leaderboardType = LeaderboardType.Friends);

    Messenger.AddListener<GameEventTags>(GameEventTags.ONUPDATESCORE, SetScore);
  }

  /// <summary>
  /// Increments the ads counter each time the menu is disabled, then removes the listeners added in
  /// OnEnable. RemoveAllListeners also removes any listeners other code added to the same buttons.
  /// </summary>
  void OnDisable()
  {
    AdsController.Instance.IncrementCounter();
    questsButton.onClick.RemoveAllListeners();
    questsCloseButton.onClick.RemoveAllListeners();
    missionsButton.onClick.RemoveAllListeners();
    missionsCloseButton.onClick.RemoveAllListeners();
    settingsButton.onClick.RemoveAllListeners();
    settingsCloseButton.onClick.RemoveAllListeners();
     settingsBgmSlider.onValueChanged.RemoveAllListeners();
    settingsSfxSlider.onValueChanged.RemoveAllListeners();
    settingsTapControlToggle.onValueChanged.RemoveAllListeners();
    settingsEnableRecordingToggle.onValueChanged.RemoveAllListeners();
    rewardsButton.onClick.RemoveAllListeners();
    rewardsCloseButton.onClick.RemoveAllListeners();
    shipSelectionButton.onClick.RemoveAllListeners();
    shipSelectionCloseButton.onClick.RemoveAllListeners();
    profileButton.onClick.RemoveAllListeners();
    profileCloseButton.onClick.RemoveAllListeners();
    worldButton.onClick.RemoveAllListeners();
    worldCloseButton.onClick.RemoveAllListeners();
    donateButton.onClick.RemoveAllListeners();
    donateCloseButton.onClick.RemoveAllListeners();
    buttons["LBGlobal"].onClick.RemoveAllListeners();
    buttons["LBFriends"].onClick.RemoveAllListeners();
    donateButton01.onClick.RemoveAllListeners();
    donateButton02.onClick.RemoveAllListeners();
    donateButton03.onClick.RemoveAllListeners();
  }

  /// <summary>
  /// Creates leaderboard rows for both lists after Awake has allocated the arrays and located the
  /// list contents.
  /// </summary>
  void Start()
  {
    PopulateLeaderboardList(LeaderboardType.Friends);
    PopulateLeaderboardList(LeaderboardType.Global);
    blur.DisableBlur();
  }

  void Update()
  {  
  }

  /// <summary>
  /// The parameter pos hides the field of the same name. In world-space render mode, each call
  /// moves the canvas camera part of the way toward a yaw of pos.x * 1.5 degrees. For example pos.x
  /// = 10 aims at 15°, and at 60 fps each call covers about 5/60 of the remaining angle.
  /// </summary>
  public void MoveCameraCanvas(Vector3 pos)
  {
    if (mainMenuCanvas.renderMode == RenderMode.WorldSpace)
    {
      mainMenuCanvasCamera.transform.rotation = Quaternion.Lerp(mainMenuCanvasCamera.transform.rotation, Quaternion.Euler(Vector3.up * (pos.x * 1.5f)), Time.deltaTime * 5f);
    }
  }

#endregion

#region Public Functions

  /// <summary>
  /// Switches input between the main canvas and the overlay. The tweens use SetUpdate(true) because
  /// they run on unscaled time, and the first tween drives Time.timeScale to 0; scaled tweens would
  /// stop part way.
  /// </summary>
  public void SetOverlayCanvasState(bool show)
  {
    mainRaycaster.enabled = !show;
    overlayRaycaster.enabled = show;

    if (show)
    {
      // The main canvas gets the canvas camera so the blur camera can render it while the blur
      // fades in. Once the blur is frozen, the main canvas, its group and the 3D camera are turned
      // off.
      mainMenuCanvas.worldCamera = mainMenuCanvasCamera;
      overlayCanvas.SetActive(true);

      DOTween.To(() => Time.timeScale, scale => Time.timeScale = scale, 0f, .3f).SetUpdate(true);
      blur.BlurIn(.3f, true).SetUpdate(true).OnComplete(() =>
      {
        blur.freeze = true;
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        mainMenuCamera.SetActive(false);
        mainMenuCanvas.enabled = false;
      });
    }
    else
    {
      // On hide, the main menu is restored at once so it is visible under the blur as it fades
      // out. Time scale returns to 1 over 0.3 s, and the overlay is turned off only after the blur
      // has finished.
      canvasGroup.alpha = 1;
      canvasGroup.interactable = true;
      mainMenuCamera.SetActive(true);
      mainMenuCanvas.enabled = true;

      DOTween.To(() => Time.timeScale, scale => Time.timeScale = scale, 1f, .3f).SetUpdate(true);
      blur.BlurOut(.3f,true).SetUpdate(true).OnComplete(() =>
      {
        blur.DisableBlur();
        mainMenuCanvas.worldCamera = null;
        overlayCanvas.SetActive(false);
      });
    }
  }

  /// <summary>
  /// Fades and scales the whole view between 0.9 and 1 over showDuration. Input is turned on only
  /// after the show tween finishes, and turned off before the hide tween starts, so there are no
  /// clicks on a half-visible menu.
  /// </summary>
  public void SetUIState(bool show)
  {
    if (isAnimating)
      return;

    isAnimating = true;

    if (show)
    {
      canvasGroup.alpha = 0f;
      canvasGroup.transform.localScale = Vector3.one * 0.9f;

      canvasGroup.DOFade(1f, showDuration);
      canvasGroup.transform.DOScale(1f, showDuration).OnComplete(() =>
      {
        isAnimating = false;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
      });
    }
    else
    {
      canvasGroup.interactable = false;
      canvasGroup.blocksRaycasts = false;
      canvasGroup.alpha = 1f;
      canvasGroup.transform.localScale = Vector3.one;

      canvasGroup.DOFade(0f, showDuration);
      canvasGroup.transform.DOScale(0.9f, showDuration).OnComplete(() =>
      {
        isAnimating = false;
      });
    }
  }

  public void SetFacebookPromptState(bool show)
  {
    facebookPrompt.DOFade(show ? 1 : 0, 0.5f).OnComplete(() => isAnimating = false);
  }

  /// <summary>
  /// Showing a loader hides the list's content object; hiding the loader shows it again. For
  /// Global, showing the loader also fades out the error panel and stops it taking input, so a
  /// retry clears an earlier error.
  /// </summary>
  public void SetLoaderState(LeaderboardType type, bool show)
  {
    CanvasGroup group;
    CanvasGroup errorGroup = null;
    ScrollRect scrollRect;

    switch (type)
    {
      case LeaderboardType.Friends:
      default:
        group = leaderboardFriendsLoader;
        scrollRect = leaderboardFriendsList;
        break;
      case LeaderboardType.Global:
        group = leaderboardGlobalLoader;
        scrollRect = leaderboardGlobalList;
        errorGroup = leaderboardGlobalError;
        break;
    }
    scrollRect.content.gameObject.SetActive(!show);

    if (show && errorGroup != null)
    {
      errorGroup.interactable = false;
      errorGroup.blocksRaycasts = false;
      errorGroup.DOFade(0, .25f);
    }

    group.DOFade(show ? 1 : 0, 0.5f);
  }

  /// <summary>
  /// Donate opens from the settings panel: show routes through SetSettingsState(false, true), which
  /// fades settings out and then calls ShowDonate(true). Hide goes to ShowDonate(false) directly.
  /// </summary>
  public void SetDonateState(bool show)
  {
    if (show)
    {
      SetSettingsState(false, show);
    }
    else
    {
      ShowDonate(show);
    }
  }
  
  /// <summary>
  /// Opens or closes the donate panel, which shares the overlay canvas with the other modal panels.
  /// Opening leaves the overlay up and only stops input to the other overlay groups. Closing also
  /// calls SetOverlayCanvasState(false), which brings the main menu back.
  /// </summary>
  void ShowDonate(bool show)
  {
    if (isAnimating)
      return;

    isAnimating = true;

    if (show)
    {
      Debug.Log("show donate");
      rewardsGroup.interactable = false;
      rewardsGroup.blocksRaycasts = false;
      shipSelectionGroup.interactable = false;
      shipSelectionGroup.blocksRaycasts = false;
      settingsGroup.interactable = false;
      settingsGroup.blocksRaycasts = false;

      donateGroup.alpha = 0f;
      donatePanel.localScale = Vector3.one * 0.9f;

      // SetUpdate(true) is needed here because the overlay has already driven Time.timeScale to 0.
      donateGroup.DOFade(1f, 0.3f).SetUpdate(true);
      donatePanel.DOScale(1f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        Debug.Log("disable donate");
        donateGroup.interactable = true;
        donateGroup.blocksRaycasts = true;
        isAnimating = false;
      });
    }
    else
    {
      SetOverlayCanvasState(show);
      donateGroup.DOFade(0f, 0.3f).SetUpdate(true);
      donatePanel.DOScale(0.9f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        isAnimating = false;
      });
    }
  }

  /// <summary>
  /// With showDonate set, the overlay is left as it is, because the settings panel is only fading
  /// out to make way for the donate panel on the same overlay.
  /// </summary>
  public void SetSettingsState(bool show, bool showDonate=false)
  {
    if (isAnimating)
      return;

    isAnimating = true;
    if (!showDonate)
    {
        SetOverlayCanvasState(show);
    }
    

    if (show)
    {
      rewardsGroup.interactable = false;
      rewardsGroup.blocksRaycasts = false;
      shipSelectionGroup.interactable = false;
      shipSelectionGroup.blocksRaycasts = false;
      donateGroup.interactable = false;
      donateGroup.blocksRaycasts = false;
      // Controls are loaded from SettingsController before the fade-in. Their onValueChanged
      // listeners are attached in OnEnable, so setting these values here also sends the same
      // values back to SettingsController.
      settingsBgmSlider.normalizedValue = SettingsController.BGMVolume;
      settingsSfxSlider.normalizedValue = SettingsController.SFXVolume;
      settingsEnableRecordingToggle.isOn = SettingsController.EnableRecording;
      (SettingsController.CurrentControlMethod == SettingsController.ControlMethod.Tap ? settingsTapControlToggle : settingsTiltControlToggle).isOn = true;
      // The toggle for the current control method is switched on and the group is told about it,
      // so the other toggle is switched off.
      settingsControlToggleGroup.NotifyToggleOn((SettingsController.CurrentControlMethod == SettingsController.ControlMethod.Tap ? settingsTapControlToggle : settingsTiltControlToggle));

      settingsGroup.alpha = 0f;
      settingsPanel.localScale = Vector3.one * 0.9f;

      settingsGroup.DOFade(1f, 0.3f).SetUpdate(true);
      settingsPanel.DOScale(1f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        settingsGroup.interactable = true;
        settingsGroup.blocksRaycasts = true;
        isAnimating = false;
      });
    }
    else
    {
      settingsGroup.DOFade(0f, 0.3f).SetUpdate(true);
      settingsPanel.DOScale(0.9f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        Debug.Log("go here");
        // isAnimating is cleared before ShowDonate runs, because ShowDonate returns straight away
        // while the flag is set.
        isAnimating = false;
        if (showDonate)
        {
            ShowDonate(showDonate);
        }
      });
    }
  }

  /// <summary>
  /// Same pattern as settings: take the lock, raise or lower the overlay, stop input to the other
  /// modal groups, then fade and scale the rewards panel on unscaled time.
  /// </summary>
  public void SetRewardsState(bool show)
  {
    if (isAnimating)
      return;

    isAnimating = true;
    SetOverlayCanvasState(show);


    if (show)
    {
      settingsGroup.interactable = false;
      settingsGroup.blocksRaycasts = false;
      shipSelectionGroup.interactable = false;
      shipSelectionGroup.blocksRaycasts = false;
      donateGroup.interactable = false;
      donateGroup.blocksRaycasts = false;

      rewardsGroup.alpha = 0f;
      rewardsPanel.localScale = Vector3.one * 0.9f;

      rewardsGroup.DOFade(1f, 0.3f).SetUpdate(true);
      rewardsPanel.DOScale(1f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        rewardsGroup.interactable = true;
        rewardsGroup.blocksRaycasts = true;
        isAnimating = false;
      });
    }
    else
    {
      rewardsGroup.DOFade(0f, 0.3f).SetUpdate(true);
      rewardsPanel.DOScale(0.9f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        isAnimating = false;
      });
    }
  }

  /// <summary>
  /// mainStateView.UpdateShip runs before the animation check, so it runs even when the open or
  /// close request itself is dropped.
  /// </summary>
  public void SetShipSelectionState(bool show)
  {
    mainStateView.UpdateShip();

    if (isAnimating)
      return;

    isAnimating = true;
    SetOverlayCanvasState(show);


    if (show)
    {
      // The display is reset to the ship at the player's saved shipIndex each time the panel
      // opens.
      InitializeShipSelection(ShipDataController.Instance.GetShipData(DataController.Instance.playerData.shipIndex),
        false);
      settingsGroup.interactable = false;
      settingsGroup.blocksRaycasts = false;
      rewardsGroup.interactable = false;
      rewardsGroup.blocksRaycasts = false;

      shipSelectionGroup.alpha = 0f;
      shipSelectionPanel.localScale = Vector3.one * 0.9f;

      shipSelectionGroup.DOFade(1f, 0.3f).SetUpdate(true);
      shipSelectionPanel.DOScale(1f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        shipSelectionGroup.interactable = true;
        shipSelectionGroup.blocksRaycasts = true;
        isAnimating = false;
      });
    }
    else
    {
      shipSelectionGroup.DOFade(0f, 0.3f).SetUpdate(true);
      shipSelectionPanel.DOScale(0.9f, 0.3f).SetUpdate(true).OnComplete(() =>
      {
        isAnimating = false;
      });
    }
  }

  public void SetProfileBadge(Sprite badge)
  {
    rankBadge.sprite = badge;
    rankExtendedBadge.sprite = badge;
  }

  /// <summary>
  /// Sets the compact and expanded profile views together. Name and rank are converted to upper
  /// case; the rank text is shown only in the compact view.
  /// </summary>
  public void SetProfileInfo(string name, string rank, Texture pic, Sprite badge)
  {
    profilePic.texture = pic;
    profileNameText.text = name.ToUpper();
    rankText.text = rank.ToUpper();
    rankBadge.sprite = badge;

    profileExtendedPic.texture = pic;
    profileExtendedNameText.text = name.ToUpper();
    rankExtendedBadge.sprite = badge;
  }
  public void SetPlayerStats(string stats)
  {
    statsText.text = stats;
  }

  /// <summary>
  /// Messenger handler for score updates. args[0] must be a boxed int, or the cast throws. "{0:N0}"
  /// adds group separators using the current culture, for example 1234567 becomes "1,234,567" under
  /// en-US.
  /// </summary>
  public void SetScore(params object[] args)
  {
    int score = (int)args[0];
    Transform scoreStat = profileStat.GetChild(0).transform;
    scoreStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", score);

    Transform expandedScoreStat = profileExtendedStat.GetChild(0).transform;
    expandedScoreStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", score);
  }

  /// <summary>
  /// Depends on child order under ProfileStats: child 0 score, child 1 distance (with " M"
  /// appended), child 2 orbs. Each child needs a "TextScore" descendant.
  /// </summary>
  public void SetPlayerStats(int highestScore, int bestDistance, int totalOrbs)
  {
    Transform scoreStat = profileStat.GetChild(0).transform;
    scoreStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", highestScore);

    Transform distanceStat = profileStat.GetChild(1).transform;
    distanceStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0} M", bestDistance);

    Transform orbsStat = profileStat.GetChild(2).transform;
    orbsStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", totalOrbs);
  }

  /// <summary>
  /// Depends on the order of the nine children under ExpandedStats: score, distance, orbs, sector,
  /// multiplier (shown as "x N"), near misses, destroyed, jumps, then time, which is shown as
  /// given.
  /// </summary>
  public void SetExpandedPlayerStats(int highestScore, int bestDistance, int totalOrbs, int sector, int multiplier, int nearMiss, int destroyed, int jumps, string time)
  {
    Transform scoreStat = profileExtendedStat.GetChild(0).transform;
    scoreStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", highestScore);

    Transform distanceStat = profileExtendedStat.GetChild(1).transform;
    distanceStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0} M", bestDistance);

    Transform orbsStat = profileExtendedStat.GetChild(2).transform;
    orbsStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", totalOrbs);

    Transform sectorStat = profileExtendedStat.GetChild(3).transform;
    sectorStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", sector);

    Transform multiplierStat = profileExtendedStat.GetChild(4).transform;
    multiplierStat.Find("TextScore").GetComponent<Text>().text = string.Format("x {0:N0}", multiplier);

    Transform nearMissStat = profileExtendedStat.GetChild(5).transform;
    nearMissStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", nearMiss);

    Transform destroyedStat = profileExtendedStat.GetChild(6).transform;
    destroyedStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", destroyed);

    Transform jumpsStat = profileExtendedStat.GetChild(7).transform;
    jumpsStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0:N0}", jumps);

    Transform timeStat = profileExtendedStat.GetChild(8).transform;
    timeStat.Find("TextScore").GetComponent<Text>().text = string.Format("{0}", time);
  }

  public void SetPlayerClass(string pclass)
  {
    classLetter.text = pclass;
  }

  /// <summary>
  /// rank is the zero-based row index, and the row shows rank + 1. Friends pictures are cast to
  /// Texture and Global pictures to Sprite; with `as`, a picture of the other type arrives as null.
  /// When rank is past the array, nothing is written and null is returned.
  /// </summary>
  public LeaderboardElement SetLeaderboardElement(LeaderboardType type, int rank, string name, int score,
    UnityEngine.Object pic)
  {
    LeaderboardElement[] le;
    bool isTexture = false;

    switch (type)
    {
      case LeaderboardType.Friends:
      default:
        isTexture = true;
        le = leaderboardFriendsElements;
        break;
      case LeaderboardType.Global:
        Debug.Log("Global: " + rank);
        le = leaderboardGlobalElements;
        break;
    }
    if (rank < le.Length)
    {
      le[rank].SetName(name);
      if (isTexture)
      {
        le[rank].SetProfilePic(pic as Texture);
      }
      else
      {
        le[rank].SetProfilePic(pic as Sprite);
      }
      le[rank].SetRank(rank + 1);
      le[rank].SetScore(score);
      return le[rank];
    }
    return null;
  }

  /// <summary>
  /// isExpandedView writes to the expanded view's current-mission rows instead of the compact ones.
  /// Indexes outside the compact array are ignored.
  /// </summary>
  public void SetMission(int index, DataMission data, bool isExpandedView = false)
  {
    if (index >= 0 && index < missions.Length)
    {
      if (isExpandedView)
      {
        expandedCurrentMissions[index].SetMissionValue(data);
      }
      else
      {
        missions[index].SetMissionValue(data);
      }
    }
  }

  /// <summary>
  /// Expanding moves the missions, quests and profile panels under fadeGroup and fades that group
  /// out. After a 0.25 s delay the world panel grows to 1950x1077, and then its expanded content
  /// fades in. The connection-error marker is shown when TimeManager has no server time.
  /// </summary>
  public void SetWorldExpandState(bool expand)
  {
    if (isAnimating)
      return;

    isAnimating = true;

    if (expand)
    {
        mainStateView.ChangeCamView(true);
        worldNormalGroup.interactable = false;
        worldNormalGroup.blocksRaycasts = false;
        // SetParent with worldPositionStays false keeps each panel's local layout values relative
        // to its new parent, so the panel keeps its anchored position once inside fadeGroup.
        missionsGroup.transform.SetParent(fadeGroup.transform, false);
        questsGroup.transform.SetParent(fadeGroup.transform, false);
        profileGroup.transform.SetParent(fadeGroup.transform, false);
      fadeGroup.DOFade(0f, showDuration);
      fadeGroup.transform.DOScale(0.9f, showDuration);
      worldNormalGroup.DOFade(0, .3f);
      worldRectTransform.DOSizeDelta(new Vector2(1950, 1077), 0.5f).SetDelay(0.25f)
        .OnComplete(() =>
        {
          worldExpandedGroup.DOFade(1f, 0.5f);
          worldExpandedGroup.interactable = true;
          worldExpandedGroup.blocksRaycasts = true;
          isAnimating = false;
          worldConnectionError.gameObject.SetActive(!TimeManager.hasServerTime);
          worldCloseButton.interactable = true;
        });
    }
    else
    {
        // Collapsing runs in the reverse order: expanded content fades out, then the panel shrinks
        // back while the fade group returns. Only after that are the three panels moved back to
        // fadeGroup's parent, so they do not show up at full opacity part way through.
        mainStateView.ChangeCamView(false);
        worldExpandedGroup.interactable = false;
        worldExpandedGroup.blocksRaycasts = false;
      worldExpandedGroup.DOFade(0, .25f).OnComplete(() =>
      {
        worldRectTransform.DOSizeDelta(worldNormalSizeDelta, 0.5f);
        fadeGroup.DOFade(1f, showDuration);
        fadeGroup.transform.DOScale(1f, showDuration).OnComplete(() =>
        {
          worldNormalGroup.DOFade(1, .25f);
          worldNormalGroup.interactable = true;
          worldNormalGroup.blocksRaycasts = true;
          missionsGroup.transform.SetParent(fadeGroup.transform.parent, false);
          questsGroup.transform.SetParent(fadeGroup.transform.parent, false);
          profileGroup.transform.SetParent(fadeGroup.transform.parent, false);
          isAnimating = false;
        });
      });
    }
  }

  /// <summary>
  /// Same expand/collapse sequence as the world panel, here moving the missions, quests and world
  /// panels aside and growing the profile panel to 1950x1077.
  /// </summary>
  public void SetProfileExpandState(bool expand)
  {
    if (isAnimating)
      return;

    isAnimating = true;

    if (expand)
    {
        mainStateView.ChangeCamView(true);
        profileNormalGroup.interactable = false;
        profileNormalGroup.blocksRaycasts = false;
        missionsGroup.transform.SetParent(fadeGroup.transform, false);
        questsGroup.transform.SetParent(fadeGroup.transform, false);
        worldGroup.transform.SetParent(fadeGroup.transform, false);
        fadeGroup.DOFade(0f, showDuration);
      fadeGroup.transform.DOScale(0.9f, showDuration);
      profileNormalGroup.DOFade(0, .3f);
      profileRectTransform.DOSizeDelta(new Vector2(1950, 1077), 0.5f).SetDelay(0.25f)
        .OnComplete(() =>
        {
          profileExtendedGroup.DOFade(1f, 0.5f);
          profileExtendedGroup.interactable = true;
          profileExtendedGroup.blocksRaycasts = true;
          isAnimating = false;
          profileCloseButton.interactable = true;
        });
    }
    else
    {
        mainStateView.ChangeCamView(false);
        profileExtendedGroup.interactable = false;
        profileExtendedGroup.blocksRaycasts = false;
      profileExtendedGroup.DOFade(0, .25f).OnComplete(() =>
      {
        profileRectTransform.DOSizeDelta(profileNormalSizeDelta, 0.5f);
        fadeGroup.DOFade(1f, showDuration);
        fadeGroup.transform.DOScale(1f, showDuration).OnComplete(() =>
        {
          profileNormalGroup.DOFade(1, .25f);
          profileNormalGroup.interactable = true;
          profileNormalGroup.blocksRaycasts = true;
          missionsGroup.transform.SetParent(fadeGroup.transform.parent, false);
          questsGroup.transform.SetParent(fadeGroup.transform.parent, false);
          worldGroup.transform.SetParent(fadeGroup.transform.parent, false);
          isAnimating = false;
        });
      });
    }
  }

  /// <summary>
  /// Same expand sequence, growing the quests panel to 1950x1075. Once it is open, the selection
  /// bar moves to QuestManager's current quest type.
  /// </summary>
  public void SetQuestsExpandState(bool expand)
  {
    if (isAnimating)
      return;

    isAnimating = true;

    if (expand)
    {
       mainStateView.ChangeCamView(true);
       questsNormalGroup.interactable = false;
       questsNormalGroup.blocksRaycasts = false;
       missionsGroup.transform.SetParent(fadeGroup.transform, false);
       profileGroup.transform.SetParent(fadeGroup.transform, false);
       worldGroup.transform.SetParent(fadeGroup.transform, false);
      fadeGroup.DOFade(0f, showDuration);
      fadeGroup.transform.DOScale(0.9f, showDuration);
      questsNormalGroup.DOFade(0, .3f);
      questsRectTransform.DOSizeDelta(new Vector2(1950, 1075), 0.5f).SetDelay(0.25f)
        .OnComplete(() =>
        {
          questsExpandedGroup.DOFade(1f, 0.5f);
          questsExpandedGroup.interactable = true;
          questsExpandedGroup.blocksRaycasts = true;
          isAnimating = false;

          SetQuestSelection(MonoSingleton<QuestManager>.Instance.currentQuestTypeIndex);
          questsCloseButton.interactable = true;
        });
    }
    else
    {
       mainStateView.ChangeCamView(false);
        questsExpandedGroup.interactable = false;
        questsExpandedGroup.blocksRaycasts = false;

      questsExpandedGroup.DOFade(0, .25f).OnComplete(() =>
      {
        questsRectTransform.DOSizeDelta(questsNormalSizeDelta, 0.5f);
        fadeGroup.DOFade(1f, showDuration);
        fadeGroup.transform.DOScale(1f, showDuration).OnComplete(() =>
        {
          questsNormalGroup.DOFade(1, .25f);
          questsNormalGroup.interactable = true;
          questsNormalGroup.blocksRaycasts = true;
          missionsGroup.transform.SetParent(fadeGroup.transform.parent, false);
          profileGroup.transform.SetParent(fadeGroup.transform.parent, false);
          worldGroup.transform.SetParent(fadeGroup.transform.parent, false);
          isAnimating = false;
        });
      });
    }
  }

  /// <summary>
  /// The missions panel also moves its anchored position to the origin while growing, and on
  /// collapse returns to (0, -83). Collapsing therefore puts it back at that fixed position, not at
  /// a saved position.
  /// </summary>
  public void SetMissionsExpandState(bool expand)
  {
    if (isAnimating)
      return;

    isAnimating = true;

    if (expand)
    {
       mainStateView.ChangeCamView(true);
      missionsNormalGroup.interactable = false;
      missionsNormalGroup.blocksRaycasts = false;
       questsGroup.transform.SetParent(fadeGroup.transform, false);
       profileGroup.transform.SetParent(fadeGroup.transform, false);
       worldGroup.transform.SetParent(fadeGroup.transform, false);
      fadeGroup.DOFade(0f, showDuration);
      fadeGroup.transform.DOScale(0.9f, showDuration);
      missionsNormalGroup.DOFade(0, .3f);
      missionsRectTransform.DOAnchorPos(Vector2.zero, 0.5f).SetDelay(0.25f);
      missionsRectTransform.DOSizeDelta(new Vector2(1950, 1075), 0.5f).SetDelay(0.25f)
        .OnComplete(() =>
        {
          missionsExpandedGroup.DOFade(1f, 0.5f);
          missionsExpandedGroup.interactable = true;
          missionsExpandedGroup.blocksRaycasts = true;
          isAnimating = false;
          missionsCloseButton.interactable = true;
        });
    }
    else
    {
       mainStateView.ChangeCamView(false);
      missionsExpandedGroup.interactable = false;
      missionsExpandedGroup.blocksRaycasts = false;

      missionsExpandedGroup.DOFade(0, .25f).OnComplete(() =>
      {
        missionsRectTransform.DOAnchorPos(new Vector2(0, -83), 0.5f);
        missionsRectTransform.DOSizeDelta(missionsNormalSizeDelta, 0.5f);
        fadeGroup.DOFade(1f, showDuration);
        fadeGroup.transform.DOScale(1f, showDuration).OnComplete(() =>
        {
          missionsNormalGroup.DOFade(1, .5f);
          missionsNormalGroup.interactable = true;
          missionsNormalGroup.blocksRaycasts = true;
          questsGroup.transform.SetParent(fadeGroup.transform.parent, false);
          profileGroup.transform.SetParent(fadeGroup.transform.parent, false);
          worldGroup.transform.SetParent(fadeGroup.transform.parent, false);
          isAnimating = false;
        });
      });
    }
  }

  /// <summary>
  /// Reads the seed saved as a decimal string under "WorldSeed" (default "0") and shows it as 16
  /// upper-case hex digits. For example 255 shows as "00000000000000FF". ulong.Parse throws if the
  /// stored text is not a valid unsigned 64-bit number.
  /// </summary>
  public void UpdateWorldUI()
  {
    ulong seed = ulong.Parse(PlayerPrefs.GetString("WorldSeed", "0"));

    worldIDText.text = seed.ToString("X16");
    expandedWorldIDText.text = seed.ToString("X16");
  }

  /// <summary>
  /// Cross-fades the two panels. Interactivity is switched only in the completion callback, so the
  /// outgoing panel keeps taking input until the fade ends.
  /// </summary>
  private void UpdateLeaderboardUI()
  {
    if (isAnimating) return;

    switch (_leaderboardType)
    {
      case LeaderboardType.Friends:
        leaderboardGlobalPanel.DOFade(0, leaderboardChangeDuration);
        leaderboardFriendsPanel.DOFade(1, leaderboardChangeDuration).OnComplete(() =>
        {
          leaderboardGlobalPanel.interactable = false;
          leaderboardGlobalPanel.blocksRaycasts = false;
          leaderboardFriendsPanel.interactable = true;
          leaderboardFriendsPanel.blocksRaycasts = true;
          isAnimating = false;
        });
        break;

      case LeaderboardType.Global:
        leaderboardGlobalPanel.DOFade(1, leaderboardChangeDuration);
        leaderboardFriendsPanel.DOFade(0, leaderboardChangeDuration).OnComplete(() =>
        {
          leaderboardGlobalPanel.interactable = true;
          leaderboardGlobalPanel.blocksRaycasts = true;
          leaderboardFriendsPanel.interactable = false;
          leaderboardFriendsPanel.blocksRaycasts = false;
          isAnimating = false;
        });
        break;
    }
  }

  /// <summary>
  /// Fills rows up to whichever is shorter, the compact rows or the data. For example 3 rows and 5
  /// missions write rows 0 to 2, and the extra data is ignored.
  /// </summary>
  public void UpdateCurrentMissionUI(DataMission[] missionData, bool isExpandedView = false)
  {
    for (int i = 0; i < missions.Length && i < missionData.Length; i++)
    {
      SetMission(i, missionData[i], isExpandedView);
    }
  }

  /// <summary>
  /// Creates one inactive row per slot from the "LBElement" prefab, under the list's content. Each
  /// row starts with its 1-based rank and a fixed score until SetLeaderboardElement writes real
  /// data into it.
  /// </summary>
  private void PopulateLeaderboardList(LeaderboardType type)
  {
    ScrollRect list;
    int lbCount = 0;
    LeaderboardElement[] le;

    switch (type)
    {
      case LeaderboardType.Friends:
      default:
        list = leaderboardFriendsList;
        lbCount = leaderboardFriendsCount;
        le = leaderboardFriendsElements;
        break;
      case LeaderboardType.Global:
        list = leaderboardGlobalList;
        lbCount = leaderboardGlobalCount;
        le = leaderboardGlobalElements;
        break;
    }

    LeaderboardElement leaderboardPrefab = Resources.Load<LeaderboardElement>("LBElement");

    for (int i = 0; i < lbCount; i++)
    {
      LeaderboardElement elem = Instantiate(leaderboardPrefab);
      elem.transform.SetParent(list.content, false);
      elem.SetRank(i + 1);
      elem.SetScore(1234567890);
      elem.gameObject.SetActive(false);

      le[i] = elem;
    }
  }

  /// <summary>
  /// Reuses pooled rows and only instantiates what is missing. For example, with 5 pooled pending
  /// rows and 3 missions, rows 0 to 2 are refreshed and shown and rows 3 and 4 are hidden; with 7
  /// missions, 2 new rows are created and added to the pool.
  /// </summary>
  public void PopulateMissionsList(List<DataMission> pendingMissions, List<DataMission> completedMissions)
  {
    MissionElement missionPrefab = Resources.Load<MissionElement>("MissionElement");

    // Pool sizes are read before the loops, so rows added during this call are not counted again
    // by the hide loops.
    int pendingMissionsCount = expandedPendingMissions.Count;
    int completedMissionsCount = expandedCompletedMissions.Count;

    int i;

    for (i = 0; i < pendingMissions.Count; i++)
    {
      if (i >= pendingMissionsCount)
      {
        MissionElement elem = Instantiate(missionPrefab);
        elem.transform.SetParent(pendingMissionsList.content, false);

        expandedPendingMissions.Add(elem);
      }
      expandedPendingMissions[i].gameObject.SetActive(true);
      expandedPendingMissions[i].SetMissionValue(pendingMissions[i]);
    }
    // remaining shorter
    while (i < pendingMissionsCount)
    {
      expandedPendingMissions[i++].gameObject.SetActive(false);
    }

    // Completed missions use a separate prefab and pool but the same reuse-then-hide steps.
    missionPrefab = Resources.Load<MissionElement>("CompletedMissionElement");
    for (i = 0; i < completedMissions.Count; i++)
    {
      if (i >= completedMissionsCount)
      {
        MissionElement elem = Instantiate(missionPrefab);
        elem.transform.SetParent(completedMissionsList.content, false);

        expandedCompletedMissions.Add(elem);
      }
      expandedCompletedMissions[i].gameObject.SetActive(true);
      expandedCompletedMissions[i].SetMissionValue(completedMissions[i]);
    }
    while (i < completedMissionsCount)
    {
      expandedCompletedMissions[i++].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Only the Global leaderboard has an error panel; for Friends this does nothing. DOKill(true)
  /// finishes the loader's running fade at once, so the fade-out from SetLoaderState does not
  /// compete with it.
  /// </summary>
  public void ShowLeaderboardError(LeaderboardType type)
  {
    CanvasGroup c = null;

    switch (type)
    {
      case LeaderboardType.Friends:
      default:
        break;
      case LeaderboardType.Global:
        c = leaderboardGlobalError;
        break;
    }

    if (c != null)
    {
      leaderboardGlobalLoader.DOKill(true);
      SetLoaderState(type, false);
      leaderboardGlobalError.DOFade(1, .5f).OnComplete(() =>
      {
        leaderboardGlobalError.interactable = true;
        leaderboardGlobalError.blocksRaycasts = true;
      });
    }
  }

#region Quests & Rewards
  /// <summary>
  /// Messenger handler: refreshes the current-quest card from QuestManager's data for its current
  /// quest type index, then refreshes the status of all three quest cards.
  /// </summary>
  private void OnQuestCompleted(params object[] args)
  {
    currentQuestElement.SetCurrentQuestInfo(
      MonoSingleton<QuestManager>.Instance.GetDataQuest((QuestType) MonoSingleton<QuestManager>.Instance
        .currentQuestTypeIndex), MonoSingleton<QuestManager>.Instance.currentQuestTypeIndex);

    masteryQuestElement.UpdateQuestStatus();
    powerQuestElement.UpdateQuestStatus();
    destructionQuestElement.UpdateQuestStatus();
  }

  public void UpdateQuest(List<QuestData> data, int currentIndex)
  {
    currentQuestElement.SetCurrentQuestInfo(data, currentIndex);
  }

  /// <summary>
  /// With finished set, index 0, 1 or 2 picks a fixed unlock message, and any other index leaves
  /// the previous text. Otherwise the text shows the orb reward. The reward button is hidden on the
  /// mastery card for 0, on the power card for 1, and on the destruction card for any other index.
  /// </summary>
  public void ShowQuestClaimedReward(float reward, int index, bool finished = false)
  {
    if (finished)
    {
      if (index == 0)
      {
        textRewardNotifier.text = string.Format("You got Additional 25% Turn speed");
      }
      else if (index == 1)
      {
        textRewardNotifier.text = string.Format("You've unlocked the Jump Power-Up");
      }
      else if (index == 2)
      {
        textRewardNotifier.text = string.Format("You're weapon has been upgraded to Laser Gun");
      }
    }
    else
    {
      textRewardNotifier.text = string.Format("You got {0} ORBS!", reward);
    }

    if (index == 0)
    {
      masteryQuestElement.btnReward.gameObject.SetActive(false);
    }
    else if (index == 1)
    {
      powerQuestElement.btnReward.gameObject.SetActive(false);
    }
    else
    {
      destructionQuestElement.btnReward.gameObject.SetActive(false);
    }

    // The banner slides to the origin, opens to 80 high, slides its text in, holds for 1.5 s, then
    // reverses: 2.9 s in total. At the end the text is placed back at x = -1000 so the next banner
    // slides in from the left.
    Sequence s = DOTween.Sequence();
    s.Append(rectRewardNotifier.DOAnchorPos(Vector2.zero, 0.3f))
      .Append(rectRewardNotifier.DOSizeDelta(new Vector2(1950, 80), 0.2f))
      .Append(textRewardNotifier.rectTransform.DOAnchorPos(Vector2.zero, 0.2f))
      .AppendInterval(1.5f)
      .Append(textRewardNotifier.rectTransform.DOAnchorPos(new Vector2(1000, 0), 0.2f))
      .Append(rectRewardNotifier.DOSizeDelta(new Vector2(1950, 0), 0.2f))
      .Append(rectRewardNotifier.DOAnchorPos(new Vector2(0, -1000f), 0.3f))
      .AppendCallback(() =>
      {
        textRewardNotifier.rectTransform.anchoredPosition = new Vector2(-1000, 0);
      });
  }

  /// <summary>
  /// index must be 0, 1 or 2, because it indexes pos directly.
  /// </summary>
  public void SetQuestSelection(int index)
  {
    questSelectionSlider.DOLocalMoveY(pos[index], 0.2f).SetEase(Ease.InOutQuad);
  }

  public void UpdateDailyReward(int index)
  {
    rewardElement.SetDailyReward(index);
  }

  /// <summary>
  /// time goes only to the reward element. The world timer uses TimeManager's expiry minus current
  /// seconds, converted to ticks. For example 5400 s remaining gives 5400 × 10,000,000 ticks.
  /// </summary>
  public void SetTimer(long time)
  {
    rewardElement.SetTimer(time);
    SetNewWorldTimer((TimeManager.WorldExpirySeconds - TimeManager.CurrentSeconds) * System.TimeSpan.TicksPerSecond);
  }

  /// <summary>
  /// Nothing is updated while the compact timer text is inactive. From one hour upward the text
  /// reads "H MIN" (for example 5400 s gives "1H 30MIN"); below that it reads "MIN SEC" (90 s gives
  /// "1MIN 30SEC"). TimeSpan.Hours leaves out whole days, so 26 hours shows "2H".
  /// </summary>
  public void SetNewWorldTimer(long ticks)
  {
    System.TimeSpan time = new System.TimeSpan(ticks);
    if (worldTimerText.IsActive())
    {
        string timeStr = ticks >= System.TimeSpan.TicksPerHour ? string.Format("{0}H {1}MIN", time.Hours, time.Minutes) : string.Format("{0}MIN {1}SEC", time.Minutes, time.Seconds);
        worldTimerText.text = timeStr;
        expandedWorldTimerText.text = timeStr;
        SetWorldSlider(TimeManager.CurrentDayNumber, ticks / System.TimeSpan.TicksPerSecond);
    }
  }

  public void SetClaimRewardCallback(UnityEngine.Events.UnityAction callBack)
  {
    rewardElement.SetCallBack(callBack);
  }

  /// <summary>
  /// The banner opens to 80 high, drops its text in, holds for 1.5 s, drops it out and closes: 2.3
  /// s in total. It uses SetUpdate(true) so it plays while the overlay has time scale at 0. The
  /// text is then moved back to y = 100 so the next banner enters from above.
  /// </summary>
  public void ShowClaimedDailyReward(int index)
  {
    Sequence s = null;
    s.Kill();
    s = DOTween.Sequence();

    textDailyRewardNotifier.text = MonoSingleton<DailyRewardManager>.Instance.Description(index);

    s.Append(rectDailyRewardNotifier.DOSizeDelta(new Vector2(1105, 80), 0.2f))
      .Append(textDailyRewardNotifier.rectTransform.DOAnchorPos(Vector2.zero, 0.2f).SetEase(Ease.InBounce))
      .AppendInterval(1.5f)
      .Append(textDailyRewardNotifier.rectTransform.DOAnchorPos(new Vector2(0, -100f), 0.2f).SetEase(Ease.OutBounce))
      .Append(rectDailyRewardNotifier.DOSizeDelta(new Vector2(1105, 0), 0.2f))
      .AppendCallback(() =>
      {
        textDailyRewardNotifier.rectTransform.anchoredPosition = new Vector2(0, 100f);
      }).SetUpdate(true);
  }

  public void ResetRewardCallback()
  {
    rewardElement.ResetCallback();
  }
#endregion

  public void InitializeShipSelection(ShipData data, bool isinitialize = false)
  {
    shipSelectionElement.InitializeShipDisplay(data, isinitialize);
  }

  public void SelectShipDisplay(ShipData data)
  {
    shipSelectionElement.DisplayShipInfo(data);
  }

  public void ShowInfsufficientFunds()
  {
    shipSelectionElement.ShowInsuffiecientFunds();
  }

  /// <summary>
  /// Maps the day and its elapsed part onto sevenths of the slider range. For example, day 3 with
  /// 21600 s remaining gives 2/7 + (64800/86400)/7 ≈ 0.2857 + 0.1071 = 0.393. Day 1 with 86400 s
  /// left gives 0, and day 7 with 0 s left gives 1.
  /// </summary>
  public void SetWorldSlider(int dayOfWeek, long seconds)
  {
    float valueTimer = 86400f - seconds; //86400 is total seconds in 24 Hours
    float valueDayOfWeek = (dayOfWeek - 1f) / 7f; // 7 is total day of week
    float valueOfDay = (valueTimer / 86400f) * (1f / 7f);
    float finalValue = valueDayOfWeek + valueOfDay;
    worldSlider.value = finalValue;
    SetWorldIndicator(dayOfWeek);
  }

  /// <summary>
  /// With initialize set, every line and label up to the given day is highlighted and the rest are
  /// dimmed. Without it, only day index - 1 is highlighted, so index must be between 1 and the
  /// number of lines. The orb box lights up on day 4 and the free box on day 7, each with its text
  /// in the opposite colour.
  /// </summary>
  public void SetWorldIndicator(int index, bool initialize = false)
  {
    if (initialize)
    {
        selectDay = new Color(0.68f, 0.9f, 0.35f, 1);
        for (int i = 0; i < worldLine.Length; i++)
        {
          worldLine[i].color = i <= index - 1 ? selectDay : notSelectDay;
          if (i < worldText.Length)
          {
            worldText[i].color = i <= index - 1 ? selectDay : notSelectDay;
          }
        }
        worldImageOrbs.color = index == 4 ? selectDay : notSelectDay;
        worldTextOrbs.color = index == 4 ? notSelectDay : selectDay;

        worldImageFree.color = index == 7 ? selectDay : notSelectDay;
        worldTextFree.color = index == 7 ? notSelectDay : selectDay;

    }
    else
    {
        worldLine[index - 1].color = selectDay;
        if (index - 1 < worldText.Length)
        {
          worldText[index - 1].color = selectDay;
        }
        worldImageOrbs.color = index == 4 ? selectDay : notSelectDay;
        worldTextOrbs.color = index == 4 ? notSelectDay : selectDay;

        worldImageFree.color = index == 7 ? selectDay : notSelectDay;
        worldTextFree.color = index == 7 ? notSelectDay : selectDay;

    }
  }

  /// <summary>
  /// Starts a store purchase for the id. The callback only logs the result, and on success passes
  /// the same id to GameManager.UnlockedBGM.
  /// </summary>
  public void Donate(string id)
  {
    Store.Purchase(id, paid =>
    {
      Debug.Log(id + (paid ? " paid" : " not paid"));
      if (paid) MonoSingleton<GameManager>.Instance.UnlockedBGM(id);
    });
  }

#endregion
}

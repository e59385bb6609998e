/*
 * Runs the main menu scene. Awake finds the splash UI, the menu ship and its effects, activates
 * the selected ship, registers six camera poses and listens for the loader. When loading completes
 * the splash fades in, and the first mouse click after the fade flies the ship and camera forward
 * and shows the menu UI. CinematicIntro is a separate opening that moves the camera in and then
 * shows the splash. Once the menu is up, ChangeCamView cycles through the stored camera poses.
 */
using System.Collections.Generic;
using Bingo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainStateView : Bingo.Talrorex.StateView
{
	private CanvasGroup mainCanvasGroup;
	private CanvasGroup splashCanvasGroup;
	private Button splashButton;

	private Transform mainMenuShipTransform;
	private Transform ship;

	[SerializeField]
	private Transform cameraTransform;
	private GameObject mainMenuShipWindTrail;
	private ParticleSystem mainMenuShipBoost;

	private TrailRenderer[] trails;

	private bool canEnterMenu;
	private bool onMenuUI;

	private MainMenuUIView UIView;

	private RectTransform rectShine;
    private RectTransform rectLogoMask2;
	private Image imgGlow;
    private List<CameraViews> camViews = new List<CameraViews>();
    private Sequence camFollow;

    [SerializeField]
    private Light mainLight;

	public override void Awake() {
		base.Awake();
		UIView = GetComponentInChildren<MainMenuUIView>();

		splashCanvasGroup = transform.Find("Splash").GetComponent<CanvasGroup>();
		splashCanvasGroup.alpha = 0;

        rectShine       = rects["Shine"];
        rectLogoMask2   = rects["LogoMask2"];
		imgGlow         = images["TitleGlow"];

        mainMenuShipTransform           = FindObjectOfType<MainMenuBoxModel>().ship;
        // UpdateShip must run before the wind trail lookup, because that path is built from the
        // name of the ship it stores.
        UpdateShip();
		mainMenuShipWindTrail           = mainMenuShipTransform.Find(ship.name + "/WindTrailParticle").gameObject;

        mainMenuShipBoost               = mainMenuShipTransform.Find("BoostShockwave").GetComponent<ParticleSystem>();

        trails = mainMenuShipWindTrail.GetComponentsInChildren<TrailRenderer>();
		
		mainCanvasGroup = transform.GetChild(0).GetComponent<CanvasGroup>();

        // The splash is triggered by the loader's Complete message, not directly from Awake.
        Messenger.AddListener<LoaderStatus>(LoaderStatus.Complete, OnLoaderComplete);
        AddCameraView();
        TerrainManager.Init();
    }


    private void Update()
	{
		// canEnterMenu becomes true only after the splash fade-in finishes. Clicks during the
		// fade, or after the first accepted click, are ignored.
		if (canEnterMenu)
		{
			if (Input.GetMouseButtonDown(0))
			{
				OnSplashClicked();
			}
		}
	}

    /// <summary>
    /// Expects four ship children under the menu ship root. The child whose index equals the
    /// player's shipIndex is activated and stored in ship, and the others are hidden. If shipIndex
    /// is outside 0 to 3, every ship is hidden and ship keeps its previous value.
    /// </summary>
    public void UpdateShip() {
        for (int i = 0; i < 4; i++) {
            if (i == DataController.Instance.playerData.shipIndex) {
                ship = mainMenuShipTransform.GetChild(DataController.Instance.playerData.shipIndex);
                ship.gameObject.SetActive(true);
            } else {
                mainMenuShipTransform.GetChild(i).gameObject.SetActive(false);
            }
        }
        Debug.LogWarning("ship changed " + DataController.Instance.playerData.shipIndex);
    }
    public void ShowSplash()
    {
        canEnterMenu = false;

        splashCanvasGroup.alpha = 0;
        rectLogoMask2.gameObject.SetActive(false);
        imgGlow.DOFade(1, 1f).SetDelay(0.5f);
        splashCanvasGroup.DOFade(1, 1f).SetDelay(0.5f).OnComplete(()=>{
            canEnterMenu = true;
        });
        Debug.LogWarning("Show splash >>>>");
    }

    /// <summary>
    /// Clearing canEnterMenu first stops further clicks from restarting this transition.
    /// </summary>
    public void OnSplashClicked()
    {
        canEnterMenu = false;

        splashCanvasGroup.DOFade(0, 1f).OnComplete(()=>
        {
            UIView.SetUIState(true);
            mainLight.shadows = LightShadows.None;
        });
        AudioManager.Play("EnemySpawn", "SFX_Battle");

        mainMenuShipWindTrail.SetActive(true);
        for (int i = 0; i < trails.Length; i++)
        {
            trails[i].endWidth = 5;
        }

        mainMenuShipBoost.Play();

        mainMenuShipTransform.DOLocalMoveZ(1000, 3.0f);
        
        Vector3 camPos = cameraTransform.localPosition;
        camPos.x = 0;
        // Only the yaw is zeroed, so the camera keeps its pitch and roll while turning to face
        // straight ahead.
        Vector3 camAngle = cameraTransform.localEulerAngles;
        camAngle.y = 0;

        
        
        // From here on ChangeCamView is allowed to move the camera.
        onMenuUI = true;

        cameraTransform.DOLocalMoveX(0, 0.8f).SetEase(Ease.InOutQuad);
        cameraTransform.DOLocalRotate(camAngle, 0.8f).SetEase(Ease.InOutQuad);
        // The forward move starts 0.7 s in, overlapping the last 0.1 s of the 0.8 s recentring
        // tweens.
        cameraTransform.DOLocalMoveZ(956, 3).SetDelay(0.7f).SetEase(Ease.InOutQuart);

        // The dome travels to the same z of 956 as the camera, over the same 3 s, but without the
        // delay.
        TerrainManager.Instance.dome.transform.DOLocalMoveZ(956, 3).SetEase(Ease.InOutQuart);


    }

    public void IntroView()
    {
        splashCanvasGroup.alpha = 0;
        UIView.UpdateWorldUI();
        UIView.SetUIState(true);
    }

    /// <summary>
    /// The move and rotation run together for 1.5 s. When the rotation ends, a further 0.5 s move
    /// to z = -28.6 ends by calling ShowSplash.
    /// </summary>
    public void CinematicIntro() {
        float itime = 1.5f;
        mainMenuShipTransform.DOLocalMoveZ(10, itime);
        Vector3 camPos = new Vector3(-27f, 16f, -60f);
        Vector3 camAng = new Vector3(4f, 33f, 0);
        Sequence camIntro = DOTween.Sequence();
        camIntro.Append(cameraTransform.DOLocalMove(camPos, itime).SetEase(Ease.Linear));
        camIntro.Join(cameraTransform.DOLocalRotate(camAng, itime).SetEase(Ease.Linear).OnComplete(() => cameraTransform.DOLocalMoveZ(-28.6f, 0.5f).OnComplete(ShowSplash)));
    }

    private void OnLoaderComplete(params object[] args)
    {
        ShowSplash();
    }

    /// <summary>
    /// CameraViews is assigned field by field without construction, so it is a value type. Each Add
    /// stores its own copy, even though one local is reused.
    /// </summary>
    private void AddCameraView() {
        CameraViews camView;
        camView.positions = new Vector3(40f, 10f, 998f);
        camView.rotations = new Vector3(0, 270, 0);
        camViews.Add(camView);

        camView.positions = new Vector3(0f, 16f, 1032f);
        camView.rotations = new Vector3(0, 178, 350);
        camViews.Add(camView);

        camView.positions = new Vector3(-28f, 10f, 1015f);
        camView.rotations = new Vector3(0, 122, 0);
        camViews.Add(camView);

        camView.positions = new Vector3(-27f, 10f, 974f);
        camView.rotations = new Vector3(0, 43, 0);
        camViews.Add(camView);

        camView.positions = new Vector3(0f, 15f, 956f);
        camView.rotations = new Vector3(0, 360, 0);
        camViews.Add(camView);

        camView.positions = new Vector3(28f, 10f, 978f);
        camView.rotations = new Vector3(0, 305, 344);
        camViews.Add(camView);
    }

    /// <summary>
    /// camFollow is completed and killed before the onMenuUI check. With change true, the first
    /// pose moves to the back of the list and the camera tweens to it over 1 s. Repeated calls
    /// therefore step through all six poses in order and wrap around.
    /// </summary>
    public void ChangeCamView(bool change) {
        camFollow.Kill(true);
        if (!onMenuUI) {
            return;
        }
        if (change) {
            CameraViews from = camViews[0];
            camViews.RemoveAt(0);
            camViews.Add(from);
            cameraTransform.DOLocalMove(from.positions, 1f);
            cameraTransform.DOLocalRotate(from.rotations, 1f);
        }
    }
}

/*
 * Plays the animated intro screens shown over gameplay: a shade, a header bar and a box panel that
 * grow open, hold, and collapse. Awake caches the named UI elements and their design sizes.
 * Initialize collapses the header and box to zero height and parks the title. The animations then
 * grow them back to those cached sizes. On first play AnimatePreIntro runs the how-to-play page,
 * then the sector page via AnimateIntro2. Later plays skip ahead to the game controller's sector
 * intro. Audio cues are tied to tween start and finish events.
 */
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroView : StateView
{
	private const string stringMovieLineTop = "MovieLineTop";

	private const string stringMovieLineBottom = "MovieLineBottom";

	private const string stringIntroOverlay = "ImageBoxPanel";

	private const string stringBlackShade = "ImageBlackShade";

	private const string stringIntro1 = "Intro1";

	private const string stringIntro2 = "Intro2";

	private const string stringButtonTap = "ButtonTap";

	private const string stringTextSector = "TextSector";

	private const string stringTextSectorDistance = "TextSectorDistance";

	private const string stringHeaderTitle = "TextTitle";

	private const string stringImageHeader = "ImageHeader";

	private Text txtSector;

	private Text txtSectorDistance;

	private Text txtHeaderTitle;

	private Text txtTimer;

	private Image imgMovieLineTop;

	private Image imgMovieLineBottom;

	private Image imgBlackShade;

	private Image imgBoxPanel;

	private Image imgHeader;

	private GameObject shadeGameObject;

	private RectTransform imgIntro1;

	private RectTransform imgIntro2;

	private Button buttonTap;

	private Vector2 overlaySize;

	private Vector2 headerSize;

	private Vector2 headerTitlePos;

	private Vector2 headerPos;

	private Vector2 bodySize;

	/// <summary>
	/// Set false on the first AnimateIntro1 and never reset in this class, so the how-to-play page
	/// runs once per view instance.
	/// </summary>
	private bool isFirstPlay = true;

	/// <summary>
	/// Open positions for the movie lines: 130 units above and below centre; Vector2.zero is the
	/// closed position.
	/// </summary>
	private Vector2 topLinePos = new Vector2(0f, 130f);

	private Vector2 bottomLinePos = new Vector2(0f, -130f);

	private GameStateMachineController gameController;

	private InGameStateMachineController ingameController;

	private DataController dataController;

	/// <summary>
	/// Lets AnimateIntro2 run once between calls to Initialize, so a second trigger while it is
	/// playing is ignored.
	/// </summary>
	private bool animateIntroOnce;

	public override void Awake()
	{
		base.Awake();
		// Lookups are by child name in the base view's dictionaries, so renaming a child breaks
		// the lookup here.
		imgMovieLineTop = images[stringMovieLineTop];
		imgMovieLineBottom = images[stringMovieLineBottom];
		imgBoxPanel = images[stringIntroOverlay];
		imgBlackShade = images[stringBlackShade];
		imgHeader = images[stringImageHeader];
		imgIntro1 = rects[stringIntro1];
		imgIntro2 = rects[stringIntro2];
		imgBlackShade.enabled = false;
		shadeGameObject = imgBlackShade.gameObject;
		buttonTap = buttons[stringButtonTap];
		txtSector = texts[stringTextSector];
		txtSectorDistance = texts[stringTextSectorDistance];
		txtHeaderTitle = texts[stringHeaderTitle];
		// These captured sizes and positions are the open targets; Initialize and the collapse
		// tweens change only the height or x, so they must be read here before anything is
		// collapsed.
		overlaySize = imgBoxPanel.rectTransform.sizeDelta;
		headerSize = imgHeader.rectTransform.sizeDelta;
		headerTitlePos = txtHeaderTitle.rectTransform.anchoredPosition;
		headerPos = imgHeader.rectTransform.anchoredPosition;
		gameController = StateMachineController.root as GameStateMachineController;
		ingameController = StateMachineController.root as InGameStateMachineController;
		dataController = MonoSingleton<DataController>.Instance;
	}

	private void Start()
	{
	}

	public void Initialize()
	{
		// Returns without resetting anything when the box panel reference is not cached yet.
		if (imgBoxPanel == null)
		{
			return;
		}
		// Running tweens are killed first so they cannot overwrite the reset values below. The
		// header and title tweens are not in KillObjectTween.
		KillObjectTween();
		imgMovieLineTop.rectTransform.anchoredPosition = Vector2.zero;
		imgMovieLineBottom.rectTransform.anchoredPosition = Vector2.zero;
		buttonTap.interactable = false;
		animateIntroOnce = false;
		shadeGameObject.SetActive(false);
		// Height goes to 0 and width stays, so later DOSizeDelta calls grow the panels vertically
		// only. The title is parked at x 2100 so it can slide back to headerTitlePos.
		imgBoxPanel.rectTransform.sizeDelta = new Vector2(overlaySize.x, 0f);
		imgHeader.rectTransform.sizeDelta = new Vector2(headerSize.x, 0f);
		txtHeaderTitle.rectTransform.anchoredPosition = new Vector2(2100f, headerTitlePos.y);
		imgIntro1.gameObject.SetActive(true);
		imgIntro2.gameObject.SetActive(false);
	}

	private void KillObjectTween()
	{
		imgMovieLineTop.rectTransform.DOKill();
		imgMovieLineBottom.rectTransform.DOKill();
		imgBoxPanel.rectTransform.DOKill();
		imgIntro1.DOKill();
		imgIntro2.DOKill();
	}

	public void AnimatePreIntro(TweenCallback callback)
	{
		// The shade is switched off only at the end of AnimateIntro2 or DisplaySectorCallBack.
		shadeGameObject.SetActive(true);
		AnimateIntro1(callback);
	}

	/// <summary>
	/// Slides the lines apart to ±130 over one second; ShowMovieLine draws them back to the centre.
	/// </summary>
	public void HideMovieLine()
	{
		Sequence s = DOTween.Sequence();
		s.Append(imgMovieLineTop.rectTransform.DOAnchorPos(topLinePos, 1f)).Join(imgMovieLineBottom.rectTransform.DOAnchorPos(bottomLinePos, 1f));
	}

	public void ShowMovieLine(float time = 1f)
	{
		Sequence s = DOTween.Sequence();
		s.Append(imgMovieLineTop.rectTransform.DOAnchorPos(Vector3.zero, time)).Join(imgMovieLineBottom.rectTransform.DOAnchorPos(Vector3.zero, time));
	}

	public void AnimateIntro1(TweenCallback callback)
	{
		// After the first play the callback is ignored. After 0.5 s Invoke calls the parameterless
		// DisplaySectorIntro by name, which hands control to the game controller.
		if (!isFirstPlay)
		{
			Invoke("DisplaySectorIntro", 0.5f);
			return;
		}
		txtHeaderTitle.text = "HOW TO PLAY";
		isFirstPlay = false;
		Sequence s = DOTween.Sequence();
		// Timing: header 0.15 s, title 0.2 s, pause 0.15 s, box 0.2 s, hold 3 s, so AnimateIntro2
		// starts 3.7 s in. The tap button turns interactable once the box is open.
		s.Append(imgHeader.rectTransform.DOSizeDelta(headerSize, 0.15f).OnComplete(delegate
		{
			AudioManager.Play("Line", "SFX_Battle");
		})).Append(txtHeaderTitle.rectTransform.DOAnchorPos(headerTitlePos, 0.2f))
			.AppendInterval(0.15f)
			.Append(imgBoxPanel.rectTransform.DOSizeDelta(overlaySize, 0.2f).OnStart(delegate
			{
				AudioManager.Play("Click2", "SFX_Battle");
			})
				.OnComplete(delegate
				{
					buttonTap.interactable = true;
				}))
			.AppendInterval(3f)
			.AppendCallback(delegate
			{
				AnimateIntro2(callback);
			});
	}

	public void AnimateIntro2(TweenCallback callback)
	{
		if (!animateIntroOnce)
		{
			animateIntroOnce = true;
			Sequence s = DOTween.Sequence();
			// ChangeIntro runs when the box is fully collapsed, so the page switch is hidden. The
			// header text changes, and the zero-duration join snaps the title back to x 2100 for
			// its next slide-in.
			s.Append(imgBoxPanel.rectTransform.DOSizeDelta(new Vector3(overlaySize.x, 0f), 0.2f).OnComplete(ChangeIntro)).Join(imgHeader.rectTransform.DOSizeDelta(new Vector3(headerSize.x, 0f), 0.2f).OnComplete(delegate
			{
				txtHeaderTitle.text = "SECTOR ACCESS";
			}))
				.Join(txtHeaderTitle.rectTransform.DOAnchorPos(new Vector3(2100f, headerTitlePos.y), 0f))
				.AppendInterval(0.5f)
				.Append(imgHeader.rectTransform.DOSizeDelta(headerSize, 0.15f).OnComplete(delegate
				{
					AudioManager.Play("Line", "SFX_Battle");
				}))
				.Join(txtHeaderTitle.rectTransform.DOAnchorPos(headerTitlePos, 0.2f))
				.AppendInterval(0.15f)
				.Append(imgBoxPanel.rectTransform.DOSizeDelta(overlaySize, 0.2f).OnStart(delegate
				{
					AudioManager.Play("Click2", "SFX_Battle");
				}))
				.AppendInterval(2f)
				.Append(imgBoxPanel.rectTransform.DOSizeDelta(new Vector3(overlaySize.x, 0f), 0.2f))
				.Join(imgHeader.rectTransform.DOSizeDelta(new Vector3(headerSize.x, 0f), 0.2f))
				.AppendCallback(callback)
				.OnComplete(delegate
				{
					shadeGameObject.SetActive(false);
				});
		}
	}

	private void ChangeIntro()
	{
		imgIntro1.gameObject.SetActive(false);
		imgIntro2.gameObject.SetActive(true);
	}

	/// <summary>
	/// Uses default number formatting, so 12.5 shows as "12.5" and 3 as "3".
	/// </summary>
	public void SetIntroSectorText(int sector, float distance)
	{
		txtSector.text = $"{sector}";
		txtSectorDistance.text = $"{distance}";
	}

	private void DisplaySectorIntro()
	{
		gameController.DisplaySectorIntro();
	}

	public void DisplaySectorIntro(int sector, float distance)
	{
		Debug.LogWarning("Display sector intro");
		// Sector 1 gets "SECTOR ACCESS"; every other value gets "NEW SECTOR ACCESS".
		txtHeaderTitle.text = ((sector != 1) ? "NEW SECTOR ACCESS" : "SECTOR ACCESS");
		txtHeaderTitle.rectTransform.DOAnchorPos(new Vector3(2100f, headerTitlePos.y), 0f);
		shadeGameObject.SetActive(true);
		SetIntroSectorText(sector, distance);
		Messenger.Send(GameEventTags.SHOWINGAME, false, 1f);
		// Switches straight to the second page and closes the movie lines in 0.5 s, while the
		// header and box animate open.
		ChangeIntro();
		ShowMovieLine(0.5f);
		Sequence s = DOTween.Sequence();
		s.Append(imgHeader.rectTransform.DOSizeDelta(headerSize, 0.15f).OnComplete(delegate
		{
			AudioManager.Play("Line", "SFX_Battle");
		})).Join(txtHeaderTitle.rectTransform.DOAnchorPos(headerTitlePos, 0.2f))
			.AppendInterval(0.15f)
			.Append(imgBoxPanel.rectTransform.DOSizeDelta(overlaySize, 0.2f).OnStart(delegate
			{
				AudioManager.Play("Click2", "SFX_Battle");
			}))
			.AppendInterval(3f)
			.Append(imgBoxPanel.rectTransform.DOSizeDelta(new Vector3(overlaySize.x, 0f), 0.2f))
			.Join(imgHeader.rectTransform.DOSizeDelta(new Vector3(headerSize.x, 0f), 0.2f))
			.AppendCallback(DisplaySectorCallBack);
		// A separate sequence so this click sound plays 1 s in, regardless of where the main
		// sequence is.
		Sequence clickSequence = DOTween.Sequence();
		clickSequence.AppendInterval(1f).AppendCallback(delegate
		{
			AudioManager.Play("Click2", "SFX_Battle");
		});
	}

	/// <summary>
	/// Runs after the 3 s hold and collapse: it announces the game start, opens the movie lines and
	/// removes the shade.
	/// </summary>
	private void DisplaySectorCallBack()
	{
		Messenger.Send(GameEventTags.ONGAMESTARTED, true, true);
		HideMovieLine();
		shadeGameObject.SetActive(false);
	}
}

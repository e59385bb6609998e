/*
 * Runs the ship-selection panel. A selector slides to one of four fixed x positions, and a mask
 * wipe plus a near-clip change swaps the visible ship model. Stat bars then tween to the ship's
 * values, and the price label shows CURRENT, SELECT or a price. InitializeShipDisplay sets
 * everything instantly and can start an endless turntable spin, while DisplayShipInfo runs the
 * animated chain. Every tween uses SetUpdate(true), so it runs on unscaled time and keeps moving
 * when Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShipSelectionElement : MonoBehaviour {

	public int currentIndex;

	public Text textShipName;
	public Text textShipPrice;
	public Text textLoad;

	public Image imgHandling;
	public Image imgPower;
	public Image imgAcceleration;

	public Button buttonShip0;
	public Button buttonShip1;
	public Button buttonShip2;
	public Button buttonShip3;
	public Button buttonAboard;

	public RectTransform rectShipSelector;
	public RectTransform rectShipMask;
	public RectTransform rectDividerLoad;

	public GameObject centerPivot;
	public Camera uiShipCamera;
	public GameObject[] shipModel;

	public Text textTotalOrbs;

	/// <summary>
	/// Selector x for ship indices 0 to 3. Any other index throws.
	/// </summary>
	float[] position = { -458.2f, -152.0f, 153.0f, 458.7f };

	Vector3 origntalRotation;

	bool isAnimating;

	// Use this for initialization
	void Start () {
		origntalRotation = centerPivot.transform.eulerAngles;
	}

	/// <summary>
	/// Stat fills divide handling by 1000, power by 10 and damage by 100. Handling 750 fills 0.75,
	/// and the acceleration bar shows damage.
	/// </summary>
	public void InitializeShipDisplay(ShipData data, bool isinitialize = false)
	{

		for(int i = 0; i < shipModel.Length; i++)
		{
			shipModel[i].gameObject.SetActive((i == data.index) ? true : false);
		}

		rectShipSelector.DOLocalMoveX(position[data.index], 0);
		imgHandling.fillAmount = data.handling / 1000;
		imgPower.fillAmount = data.power / 10;
		imgAcceleration.fillAmount = data.damage / 100;
		textShipName.text = data.name;

		currentIndex = MonoSingleton<DataController>.Instance.playerData.shipIndex;

		if (isinitialize)
		{
			// One full turn every 5 seconds, repeating forever.
			centerPivot.transform.DOLocalRotate(new Vector3(0, 360, 0), 5.0f, RotateMode.FastBeyond360)
				.SetLoops(-1, LoopType.Incremental)
				.SetEase(Ease.Linear)
				.SetUpdate(true);
		}

		// With isFinished 0 no price is shown, only SELECT, unless the ship is the current one.
		if(data.data.isFinished == 0)
		{
			textShipPrice.text = (data.index == MonoSingleton<DataController>.Instance.playerData.shipIndex) ? "CURRENT" : "SELECT";
		}
		else
		{
			textShipPrice.text = (data.index == MonoSingleton<DataController>.Instance.playerData.shipIndex) ? "CURRENT" : string.Format("{0:N0} ORBS", data.price);
		}

		// Alpha is dropped to 0 and faded to 1 twice with Restart, which makes the label blink.
		var t = textShipPrice.color;
		t.a = 0.0f;
		textShipPrice.color = t;
		textShipPrice.DOFade(1, 0.1f).SetLoops(2, LoopType.Restart).SetUpdate(true);

		textTotalOrbs.text = string.Format("{0:N0}", MonoSingleton<DataController>.Instance.playerData.orbCollected);
	}

	public void DisplayShipInfo(ShipData data)
	{
		textTotalOrbs.text = string.Format("{0:N0}", MonoSingleton<DataController>.Instance.playerData.orbCollected);

		if (!isAnimating)
		{
			MoveShipSelector(data);
		}
	}

	/// <summary>
	/// The selector slides for 0.4 s, then the divider grows to 179 wide, then the load text
	/// blinks. DisplayShip starts alongside the slide.
	/// </summary>
	void MoveShipSelector(ShipData data)
	{
		Debug.Log("Move ship selector");
		var v = rectDividerLoad.sizeDelta;
		v.x = 0;
		rectDividerLoad.sizeDelta = v;

		textTotalOrbs.text = string.Format("{0:N0}", MonoSingleton<DataController>.Instance.playerData.orbCollected);

		currentIndex = data.index;
		rectShipSelector.DOLocalMoveX(position[data.index], 0.4f).SetEase(Ease.InSine).SetUpdate(true)
			.OnComplete(()=>
			{
				Debug.Log("Oncompleted");
				rectDividerLoad.DOSizeDelta(new Vector2(179.0f, 2.0f), 0.3f).SetUpdate(true)
					.OnComplete(() =>
					{
						var t = textLoad.color;
						t.a = 0.0f;
						textLoad.color = t;

						textLoad.DOFade(1, 0.1f).SetLoops(2, LoopType.Restart).SetUpdate(true);
					});
			});

		DisplayShip(data);
	}

	void DisplayStat(ShipData data)
	{
		DOTween.To(() => imgHandling.fillAmount, x => { imgHandling.fillAmount = x; }, data.handling / 1000, 0.2f).SetUpdate(true);
		DOTween.To(() => imgPower.fillAmount, x => { imgPower.fillAmount = x; }, data.power / 10, 0.2f).SetUpdate(true);
		// Only the last tween's completion clears isAnimating.
		DOTween.To(() => imgAcceleration.fillAmount, x => { imgAcceleration.fillAmount = x; }, data.damage / 100, 0.2f).SetUpdate(true).OnComplete(()=> 
		{ 
			isAnimating = false; 
		});

		textShipName.text =  data.name;

		if(data.data.isFinished == 0)
		{
			textShipPrice.text = (data.index == MonoSingleton<DataController>.Instance.playerData.shipIndex) ? "CURRENT" : "SELECT";
		}
		else
		{
			textShipPrice.text = (data.index == MonoSingleton<DataController>.Instance.playerData.shipIndex) ? "CURRENT" : string.Format("PRICE : {0:N0} ORBS", data.price);
		}

		var t = textShipPrice.color;
		t.a = 0.0f;
		textShipPrice.color = t;
		textShipPrice.DOFade(1, 0.1f).SetLoops(2, LoopType.Restart).SetUpdate(true);
	}

	/// <summary>
	/// The mask moves to -327 while the near clip plane rises to 25 over 0.4 s. Then the active
	/// model swaps, the near clip returns to 0.01 and the mask moves to 327, after which the stats
	/// animate.
	/// </summary>
	void DisplayShip(ShipData data)
	{
		DOTween.To(() => uiShipCamera.nearClipPlane, x => { uiShipCamera.nearClipPlane = x; }, 25, 0.4f).SetUpdate(true).OnComplete(()=>
		{
			for(int i = 0; i < shipModel.Length; i++)
			{
				shipModel[i].gameObject.SetActive((i == data.index) ? true : false);
			}
	
			DOTween.To(() => uiShipCamera.nearClipPlane, x => { uiShipCamera.nearClipPlane = x; }, 0.01f, 0.4f).SetUpdate(true);
			rectShipMask.DOLocalMoveX(327, 0.4f).SetUpdate(true).OnComplete(()=>
			{
				DisplayStat(data);
			});
		});

		rectShipMask.DOLocalMoveX(-327, 0.4f).SetUpdate(true);
	}

	/// <summary>
	/// Blinks the price label and replaces its text.
	/// </summary>
	public void ShowInsuffiecientFunds()
	{
		var t = textShipPrice.color;
		t.a = 0.0f;
		textShipPrice.color = t;
		textShipPrice.DOFade(1, 0.1f).SetLoops(2, LoopType.Restart).SetUpdate(true);
		textShipPrice.text = "NOT ENOUGH ORBS";
	}
}

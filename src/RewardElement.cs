/*
 * Shows seven daily reward slots and a countdown, and passes slot clicks to a callback set by its
 * owner. Start wires each slot's button to record the clicked day in claimIndex before calling the
 * callback. SetDailyReward reads each day's claim state from DailyRewardManager, shows reached
 * days at full opacity and later days faded.
 */
using UnityEngine;
using Bingo;
using UnityEngine.UI;
using DG.Tweening;
using DataHandler = Bingo.Talrorex.DataHandler;

public class RewardElement : MonoBehaviour {
    public GameObject[] dailyReward;
    public Text textTimer;
    public Sprite sprClaimed;
    public Sprite[] sprDailyReward;
    const int MAXREWARD = 7;
    /// <summary>
    /// Null until SetCallBack is called; clicks before that only update claimIndex.
    /// </summary>
    UnityEngine.Events.UnityAction OnClaimReward;

    string[] lblReward = { "50 ORBS" , "250 ORBS" , "500 ORBS", "1000 ORBS", "MAGNET", "BOOST", "HOMING" };
    public int claimIndex;

    void Start()
    {
        for (int i = 0; i < MAXREWARD; i++)
        {
            // Copying the loop variable gives each click handler its own day; capturing i directly
            // would leave every handler with 7.
            int day = i;
            dailyReward[i].GetComponent<Button>().onClick.AddListener(() => { claimIndex = day; if (OnClaimReward != null) OnClaimReward(); });
        }
    }

    public void SetDailyReward(int index)
    {
        for (int i = 0; i < MAXREWARD; i++)
        {
            var daily = MonoSingleton<DailyRewardManager>.Instance.GetDailyRewardData(i);
            // Days up to index fade to full opacity and show "CLAIMED" once claimed; later days
            // fade to 0.3 with their normal label.
            if (i <= index)
            {
                dailyReward[i].GetComponent<CanvasGroup>().DOFade(1f, .2f);

                if (daily.isClaimed == 1)
                {
                    dailyReward[i].transform.Find("Image").GetComponent<Image>().sprite = sprClaimed;
                    dailyReward[i].transform.Find("TextReward").GetComponent<Text>().text = "CLAIMED";
                }
                else
                {
                    dailyReward[i].transform.Find("Image").GetComponent<Image>().sprite = sprDailyReward[i];
                    dailyReward[i].transform.Find("TextReward").GetComponent<Text>().text = lblReward[i];
                }
            }
            else
            {
                dailyReward[i].GetComponent<CanvasGroup>().DOFade(.3f, .2f);

                dailyReward[i].transform.Find("Image").GetComponent<Image>().sprite = sprDailyReward[i];
                dailyReward[i].transform.Find("TextReward").GetComponent<Text>().text = lblReward[i];
            }
        }
    }

    public void SetTimer(long ticks)
    {
        System.TimeSpan t = new System.TimeSpan(ticks);
        if (textTimer.IsActive())
        {
            // Hours format from one hour up, e.g. 1.5 h gives "1H 30MIN" and 312 s gives "5MIN
            // 12SEC". Nothing changes while the text is inactive.
            var text = ticks >= System.TimeSpan.TicksPerHour ? string.Format("{0}H {1}MIN",t.Hours, t.Minutes) : string.Format("{0}MIN {1}SEC",t.Minutes, t.Seconds);
            textTimer.text = text;   
        }
    }

    public void SetCallBack(UnityEngine.Events.UnityAction callback)
    {
        Debug.Log("SET CALLBACK");
        OnClaimReward = callback;
    }

    public void ResetCallback()
    {
        OnClaimReward = null;
    }
}

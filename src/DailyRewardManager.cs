/*
 * Runs a seven-day daily reward streak and a one-hour reward timer, keeping their timestamps and
 * the streak count in PlayerPrefs and one claim record per day through DataHandler. Awake loads or
 * creates the day records, and Start seeds any missing timestamps before parsing them into cached
 * DateTime values. LoadDailyReward registers an eligibility check with repeatingAssert, which
 * Update ticks; once a full day has passed since the last claim, the check fires, the reward is
 * claimed and a new check is registered. Each claim advances or resets the streak, notifies
 * listeners through Messenger and refreshes the booster flags.
 */
using System;
using UnityEngine;
using Bingo;
using Bingo.Talrorex;

public class DailyRewardManager : MonoSingleton<DailyRewardManager>
{
    #region PlayerPrefs variable
    /// <summary>
    /// Each getter below re-reads its PlayerPrefs key with the cached field as the default and
    /// writes the result back into the field, so the field is refreshed on every read.
    /// </summary>
    private string _dailyRewardTimestamp = string.Empty;
    private int _dailyRewardStreak;
    #endregion

    #region other variables
    public const int MAXDAYS = 7;
    public string dailyRewardTimestamp
    {
        get { return _dailyRewardTimestamp = PlayerPrefs.GetString("DailyRewardTimestamp", _dailyRewardTimestamp); }
        set
        {
            _dailyRewardTimestamp = value;
            PlayerPrefs.SetString("DailyRewardTimestamp", _dailyRewardTimestamp);
        }
    }

    public int dailyRewardStreak
    {
        get { return _dailyRewardStreak = PlayerPrefs.GetInt("DailyRewardStreak", _dailyRewardStreak); }
        set
        {
            _dailyRewardStreak = value;
            PlayerPrefs.SetInt("DailyRewardStreak", _dailyRewardStreak);
        }
    }

    /// <summary>
    /// Parsed copies of the stored timestamp strings. The eligibility and remaining-time methods
    /// read only these, so any change to a stored timestamp must be mirrored here.
    /// </summary>
    private DateTime cHourlyRewardTimestamp;

    private DateTime cDailyRewardTimestamp;

    /// <summary>
    /// One claim record per streak day, where slot i holds the record with id i + 1.
    /// </summary>
    private DailyRewardData[] dailyDataArray;

    private string _hourlyRewardTimestamp = string.Empty;

    public string hourlyRewardTimestamp
    {
        get { return _hourlyRewardTimestamp = PlayerPrefs.GetString("HourlyRewardTimestamp", _hourlyRewardTimestamp); }
        set
        {
            _hourlyRewardTimestamp = value;
            PlayerPrefs.SetString("HourlyRewardTimestamp", _hourlyRewardTimestamp);
        }
    }

    private RepeatingAssert repeatingAssert = new RepeatingAssert(2);

    public bool useBooster, useMissile, useLaser, useMagnet;
    #endregion

    /// <summary>
    /// Read in step with reward: Description(4) yields "You got +2 seconds on your orb magnet power
    /// up.". The last text has no placeholder, so its reward of 1 never appears in it.
    /// </summary>
    private string[] description = { "You got {0} orbs.", "You got {0} orbs.", "You got {0} orbs.", "You got {0} orbs.",
        "You got +{0} seconds on your orb magnet power up.", "You have a {0}m boost run for one day.",
    "You have a Homing Missle for one day."};

    private int[] reward = { 50, 250, 500, 1000, 2, 5000, 1 };

    private void Awake()
    {
        // Slots that fail to load get a fresh record named "DailyReward" + i with id i + 1 and
        // isClaimed 0, and that record is saved at once.
        dailyDataArray = new DailyRewardData[MAXDAYS];
        for (int i = 0; i < MAXDAYS; i++)
        {
            DailyRewardData data = new DailyRewardData();
            string saveName = "DailyReward" + i;
            bool dataSuccessfullyLoaded = DataHandler.Load(data, saveName);

            if (!dataSuccessfullyLoaded)
            {
                data = new DailyRewardData();
                data.name = saveName;
                data.id = i + 1;
                data.isClaimed = 0;
                DataHandler.Save(data);
            }

            dailyDataArray[i] = data;
            Debug.Log("reward" + dailyDataArray[i].name);
        }
    }

    void Start()
    {
        if (string.IsNullOrEmpty(hourlyRewardTimestamp))
        {
            // With no stored value, the hourly timer starts now, so the first hourly reward is an
            // hour away. PlayerPrefs.Save then writes the prefs to disk, which the property
            // setters do not do.
            _hourlyRewardTimestamp = DateTime.Now.ToString();
            PlayerPrefs.SetString("HourlyRewardTimestamp", _hourlyRewardTimestamp);
            PlayerPrefs.Save();
        }

        if (string.IsNullOrEmpty(dailyRewardTimestamp))
        {
            // The daily timestamp is seeded one day back so that a first launch is already
            // eligible for a daily reward.
            _dailyRewardTimestamp = DateTime.Now.AddDays(-1).ToString();
            PlayerPrefs.SetString("DailyRewardTimestamp", _dailyRewardTimestamp);
            PlayerPrefs.Save();
        }

        // Both strings come from DateTime.ToString and are read back with DateTime.Parse, so both
        // calls use the current culture's date format.
        cHourlyRewardTimestamp = DateTime.Parse(hourlyRewardTimestamp);
        cDailyRewardTimestamp = DateTime.Parse(dailyRewardTimestamp);
        LoadDailyReward();

        VerifyDailyReward();
    }

    private void Update()
    {
        if (dailyDataArray.Length > 0)
            repeatingAssert.Update();
    }

    public DailyRewardData GetDailyRewardData(int index)
    {
        return dailyDataArray[index];
    }

    public void LoadDailyReward()
    {
        // The callback claims and then calls LoadDailyReward again, so each claim re-registers the
        // check for the following day.
        WaitForDailyRewardEligibility().OnComplete(() =>
        {
            ClaimDailyReward();
            LoadDailyReward();
        });
    }

    public void ClaimDailyReward()
    {
        OnClaimDailyReward();
    }

    private RepeatingAssert.AssertInfo WaitForDailyRewardEligibility()
    {
        return repeatingAssert.AssertUntil(() => IsEligibleForDailyReward());
    }

    public bool IsEligibleForHourlyReward()
    {
        return true
            && cHourlyRewardTimestamp.AddHours(1) <= DateTime.Now
            ;
    }

    public void OnClaimHourlyReward()
    {
        cHourlyRewardTimestamp = DateTime.Now;
        hourlyRewardTimestamp = cHourlyRewardTimestamp.ToString();
    }

    public long GetHourlyRewardTimeRemainingTicks()
    {
        // The result turns negative once the hour has passed. The daily version below follows the
        // same rule with a one-day span.
        return (cHourlyRewardTimestamp.AddHours(1) - DateTime.Now).Ticks;
    }

    public long GetDailyRewardTimeRemainingTicks()
    {
        return (cDailyRewardTimestamp.AddDays(1) - DateTime.Now).Ticks;
    }

    public bool IsEligibleForDailyReward()
    {
        return true
            && cDailyRewardTimestamp.AddDays(1) <= DateTime.Now
            ;
    }

    public void OnClaimDailyReward()
    {
        // The gap is measured from the stored timestamp of the previous claim. Two or more days
        // since that claim breaks the streak back to day 1 and clears every claim record.
        if (DateTime.Parse(dailyRewardTimestamp).AddDays(2) <= DateTime.Now)
        {
            dailyRewardStreak = 1;
            ResetDailyRewardData();
        }
        else
        {
            dailyRewardStreak++;

            // The streak wraps after day seven: a claim that would make it 8 sets it back to 1 and
            // clears the records.
            if (dailyRewardStreak == MAXDAYS + 1)
            {
                dailyRewardStreak = 1;
                ResetDailyRewardData();
            }
        }
        // Listeners and VerifyDailyReward see the new streak before the timestamp moves. The
        // timestamp has to be written last because the two-day check above reads the old value.
        Messenger.Send<GameEventTags>(GameEventTags.GETDAILYREWARD, dailyRewardStreak);
        VerifyDailyReward();

        dailyRewardTimestamp = DateTime.Now.ToString();
        cDailyRewardTimestamp = DateTime.Parse(dailyRewardTimestamp);
    }

    private string GetDailyRewardRemainingTimeText()
    {
        long ticks = GetDailyRewardTimeRemainingTicks();
        if (ticks >= 0)
        {
            // The remaining span is turned into a DateTime counted from year 1, and only its
            // minutes and seconds are formatted. For example, 1 h 5 min 30 s left gives "05:30".
            DateTime time = new DateTime(ticks);
            string format = "{0:mm:ss}";
            return string.Format(format, time);
        }
        else
            return "0:00:00";
    }

    private void ResetDailyRewardData()
    {
        for (int i = 0; i < MAXDAYS; i++)
        {
            dailyDataArray[i].isClaimed = 0;
            DataHandler.Save(dailyDataArray[i]);
        }
    }

    public int Reward(int index)
    {
        return reward[index];
    }

    public string Description(int index)
    {
        return string.Format(description[index], reward[index]);
    }

    public void VerifyDailyReward()
    {
        // This runs only when the current streak day's record has isClaimed set to 1. The booster
        // is given on day 6 and the magnet on day 5. The missile is given on day 7, or on any day
        // while QuestManager reports destructionQuestFinished as 0.
        if (dailyRewardStreak - 1 >= 0 && dailyDataArray[dailyRewardStreak - 1].isClaimed == 1)
        {
            useBooster = dailyRewardStreak == 6 ? true : false;
            useMissile = dailyRewardStreak == 7 || MonoSingleton<QuestManager>.Instance.destructionQuestFinished == 0 ? true : false;
            useMagnet = dailyRewardStreak == 5 ? true : false;
        }
    }
}

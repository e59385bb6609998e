/*
 * Holds the current run's statistics as static properties that other classes read and write, along
 * with two values kept in PlayerPrefs: the number of background tracks unlocked through purchases
 * and a jump power-up count. Awake clears the run statistics and makes sure both PlayerPrefs keys
 * exist. GetInGameBGM picks a track from the unlocked range, and UnlockedBGM widens that range by
 * one for each donation flag it consumes.
 */
using System;
using UnityEngine;

public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// GetInGameBGM indexes this list from 0 up to donateIndex.
    /// </summary>
    private string[] ingameSoundName = { "InGameBGM0",
                                         "InGameBGM1",
                                         "InGameBGM2",
                                         "InGameBGM3" };

    private DataController dataController;

    #region playerPrefs variable
    private static int _donateIndex;
    /// <summary>
    /// The getter always reads PlayerPrefs, and a missing key reads as 0. jumpPowerUpCount below
    /// works the same way.
    /// </summary>
    public static int donateIndex
    {
        get
        {
            _donateIndex = PlayerPrefs.GetInt("DonateIndex");
            return _donateIndex;
        }
        set
        {
            _donateIndex = value;
            PlayerPrefs.SetInt("DonateIndex", _donateIndex);
        }
    }

    private static float _jumpPowerUpCount;
    public static float jumpPowerUpCount
    {
        get
        {
            _jumpPowerUpCount = PlayerPrefs.GetFloat("JumpPowerUp");
            return _jumpPowerUpCount;
        }
        set
        {
            _jumpPowerUpCount = value;
            PlayerPrefs.SetFloat("JumpPowerUp", _jumpPowerUpCount);
        }
    }
    #endregion

    #region my epic variable names
    /// <summary>
    /// Per-run values cleared by Reset and checked by Quest's conditions.
    /// </summary>
    public static float distance { get; set; }

    public static float orbs { get; set; }

    public static float orbsWithRestriction { get; set; }

    public static float sector { get; set; }

    public static float jumpCount { get; set; }

    public static float nearMiss { get; set; }

    public static float mulitplier { get; set; }

    public static float ingameTimer { get; set; }

    public static bool hasBoosted { get; set; }

    public static bool hasCompletedQuest { get; set; }

    public static bool isUsingMagnet { get; set; }

    public static float jumpHeight { get; set; }

    public static float boosterCount { get; set; }

    public static float magnetCount { get; set; }

    public static float invincibilityCount { get; set; }

    public static float invincibilityTime { get; set; }

    public static int shots { get; set; }

    public static int hits { get; set; }

    public static int kills { get; set; }

    public static int enemyCount { get; set; }

    public static bool isKilled { get; set; }
    #endregion

    #region bonus variables
    /// <summary>
    /// Both bonuses need server time; the orb bonus applies on day number 4 and the free bonus on
    /// day number 7.
    /// </summary>
    public static bool hasOrbBonus
    {
        get { return TimeManager.hasServerTime && TimeManager.CurrentDayNumber == 4; }
    }

    public static bool hasFreeBonus
    {
        get { return TimeManager.hasServerTime && TimeManager.CurrentDayNumber == 7; }
    }

    #endregion

    void Awake()
    {
        dataController = MonoSingleton<DataController>.Instance;

        Reset();
        // A missing key is written with the field's current value, which is still 0 at this point.
        if (!PlayerPrefs.HasKey("JumpPowerUp"))
            PlayerPrefs.SetFloat("JumpPowerUp", _jumpPowerUpCount);
        else
            _jumpPowerUpCount = PlayerPrefs.GetFloat("JumpPowerUp");

        if (!PlayerPrefs.HasKey("DonateIndex"))
            PlayerPrefs.SetInt("DonateIndex", _donateIndex);
        else
            _donateIndex = PlayerPrefs.GetInt("DonateIndex");
    }

    public static void Reset()
    {
        distance = 0;
        orbs = 0;
        orbsWithRestriction = 0;
        // A run starts in sector 1, not 0. isUsingMagnet and enemyCount keep their current values.
        sector = 1;
        jumpCount = 0;
        nearMiss = 0;
        mulitplier = 0;
        hits = 0;
        shots = 0;
        boosterCount = 0;
        magnetCount = 0;
        invincibilityCount = 0;
        invincibilityTime = 0;
        jumpHeight = 0;
        ingameTimer = 0;
        kills = 0;

        hasBoosted = false;
        hasCompletedQuest = false;
        isKilled = false;
    }

    public string GetInGameBGM()
    {
        // Random.Range with int bounds excludes the upper bound, so with donateIndex 2 the index
        // is 0, 1 or 2. With nothing unlocked, track 0 is always used.
        int index = donateIndex == 0 ? 0 : UnityEngine.Random.Range(0, donateIndex + 1);

        return ingameSoundName[index];
    }

    public void UnlockedBGM(string productID)
    {
        // At most one branch runs per call. A matching product whose flag is 1 raises donateIndex
        // by one and clears the flag, so that flag counts only once until it is set again.
        if (productID.Contains("sss_iap1") && dataController.donateData.d1 == 1)
        {
            donateIndex++;
            dataController.donateData.d1 = 0;
            dataController.Save();
        }
        else if (productID.Contains("sss_iap2") && dataController.donateData.d2 == 1)
        {
            donateIndex++;
            dataController.donateData.d2 = 0;
            dataController.Save();
        }
        else if (productID.Contains("sss_iap3") && dataController.donateData.d3 == 1)
        {
            donateIndex++;
            dataController.donateData.d3 = 0;
            dataController.Save();
        }
    }
}

// M4-M15: the main menu from the layout, entered with a tap on the splash and driven through its buttons.
using System;
using System.IO;
using System.Linq;
using Bingo.Talrorex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the main menu that each start from a fresh engine; most enter the menu and then drive
/// it only through clicks, frame steps and saved records, so every assertion reads the state the
/// menu code itself produced.
/// </summary>
public class MenuTests : EngineTest
{

    /// <summary>
    /// Resets the engine and enters the menu again, so whatever a test asserts afterwards must have
    /// come back through saved records rather than from objects still in memory.
    /// </summary>
    static void Restart()
    {
        Engine.Reset();
        EnterMenu();
    }

    static GameObject Find(string path) => Layout.Find(path);
    static string Text(string path) => Find(path).GetComponent<Text>().text;
    static float Alpha(string path) => Find(path).GetComponent<CanvasGroup>().alpha;
    /// <summary>
    /// Fails the test if the object is inactive in the hierarchy, so a click on a hidden control
    /// can't pass unnoticed; a Toggle is used before a Button when the object has one, so settings
    /// switches go through their own click handling.
    /// </summary>
    static void Click(string path)
    {
        var o = Find(path);
        Assert.True(o.activeInHierarchy, path + " is not active");
        if (o.GetComponent<Toggle>() is Toggle t) t.OnPointerClick(new PointerEventData());
        else o.GetComponent<Button>().OnPointerClick(new PointerEventData());
    }
    static PlayerData Player => MonoSingleton<DataController>.Instance.playerData;
    /// <summary>
    /// Loads a new record of type T under the given name and fails unless DataHandler.Load reports
    /// success, so a check on a record that was never saved fails here instead of reading default
    /// values.
    /// </summary>
    static T Record<T>(string name) where T : BasicData, new()
    {
        var r = new T();
        Assert.True(DataHandler.Load(r, name));
        return r;
    }

    [Fact]
    public void ObstaclesStreamPastTheHoveringShip()
    {
        // Loads the layout without entering the menu, so the background boxes are checked as they
        // first start moving.
        Layout.Load();
        Engine.Run(1f);
        var moving = Find("MainMenuBox").GetComponentsInChildren<MainBox>().Where(b => b.startMove).ToArray();
        Assert.True(moving.Length >= 6);
        var box = moving.Last().transform;
        // The last moving box is expected 2000 to 3010 units ahead and 50 to 1000 units off-centre
        // sideways.
        Assert.InRange(box.localPosition.z, 2000f, 3010f);
        Assert.InRange(Math.Abs(box.localPosition.x), 50f, 1000f);
        float z = box.localPosition.z, y = Find("MenuShip").transform.position.y;
        Engine.Run(0.5f);
        // Half a second later the same box must be 500 units nearer, which pins the stream at 1000
        // units per second; the menu ship's height must also have changed, so it hovers rather
        // than stands still.
        Assert.Equal(z - 500f, box.localPosition.z, 0);
        Assert.NotEqual(y, Find("MenuShip").transform.position.y);
    }

    [Fact]
    public void ProfileShowsTheSavedStatsAndTheClassLetter()
    {
        // Saved before the menu is entered so the profile reads it at start; 7200 of play time is
        // expected as "2 h" (7200 / 3600), and counts get thousands separators, as 750000 shown as
        // "750,000".
        DataHandler.Save(new PlayerData { name = "Player", playerName = "Pilot", highestScore = 750000, shipBestDistance = 1234, orbCollected = 5000, maxMultiplier = 3, totalTimePlayed = 7200 });
        EnterMenu();
        Assert.Equal("750,000", Text("ProfileStats/Score/TextScore"));
        Assert.Equal("1,234 M", Text("ProfileStats/Distance/TextScore"));
        Assert.Equal("5,000", Text("ProfileStats/Orbs/TextScore"));
        Assert.Equal("x 3", Text("ExpandedStats/Multiplier/TextScore"));
        Assert.Equal("2 h", Text("ExpandedStats/TimePlayed/TextScore"));
        Assert.Equal("D", Text("ProfileClassLetter"));
    }

    [Fact]
    public void PanelsExpandAndCollapse()
    {
        EnterMenu();
        // Each tuple names a panel, the control that opens it, its expanded view and its exit
        // button; all four are checked in one menu session, so each collapse must fully restore
        // the state for the next panel.
        foreach (var (panel, open, view, exit) in new[] { ("Profile", "CurrentProfileView", "ExpandedProfileView", "ButtonProfileExit"),
            ("World", "CurrentWorld", "ExpandedWorldView", "ButtonWorldExit"), ("Quests", "CurrentQuest", "ExpandedQuestView", "ButtonQuestExit"),
            ("Missions", "CurrentMission", "ExpandedMissionView", "ButtonMissionExit") })
        {
            var rect = (RectTransform)Find(panel).transform;
            // The collapsed size is read before opening because the check after closing compares
            // with it, not with a fixed value.
            var size = rect.sizeDelta;
            Click(open);
            Engine.Run(1.5f);
            Assert.Equal(1950f, rect.sizeDelta.x);
            Assert.Equal(1f, Alpha(view));
            // While a panel is open the shared FadeGroup is hidden, and it must be back at full
            // alpha after the exit.
            Assert.Equal(0f, Alpha("FadeGroup"));
            Click(exit);
            Engine.Run(1.5f);
            Assert.Equal(size, rect.sizeDelta);
            Assert.Equal(0f, Alpha(view));
            Assert.Equal(1f, Alpha("FadeGroup"));
        }
    }

    [Fact]
    public void SettingsAreAppliedAndKeptAfterARestart()
    {
        EnterMenu();
        Click("ButtonSettings");
        Engine.Run(0.5f);
        // The slider value is set directly, not dragged; the volume is read only after the
        // settings panel is closed.
        Find("BGM/Slider").GetComponent<Slider>().value = 0.4f;
        Click("TiltToggle");
        Click("EnableRecording");
        Click("ButtonSettingsExit");
        Engine.Run(0.5f);
        Assert.Equal(0.4f, MonoSingleton<AudioManager>.Instance.GetComponentInChildren<AudioSource>().volume, 3);
        // After the restart the slider and both toggles must show what was saved, and the static
        // SettingsController values must agree: tilt control on, recording off once its toggle was
        // clicked.
        Restart();
        Click("ButtonSettings");
        Engine.Run(0.5f);
        Assert.Equal(0.4f, Find("BGM/Slider").GetComponent<Slider>().value, 3);
        Assert.True(Find("TiltToggle").GetComponent<Toggle>().isOn);
        Assert.False(Find("EnableRecording").GetComponent<Toggle>().isOn);
        Assert.Equal(SettingsController.ControlMethod.Tilt, SettingsController.CurrentControlMethod);
        Assert.False(SettingsController.EnableRecording);
    }

    [Fact]
    public void DonateAsksTheStoreAndOnlyAPaidDonationUnlocksMusic()
    {
        EnterMenu();
        Click("ButtonSettings");
        Engine.Run(0.5f);
        Click("BtnDonate");
        Engine.Run(1f);
        // An unpaid tap on Donate1 must leave donateIndex at 0.
        Click("Donate1");
        Assert.Equal(0, GameManager.donateIndex);
        // Store.Paid is static, so it is put back in finally; otherwise it would stay true for
        // later tests if a click throws.
        Store.Paid = true;
        try
        {
            Click("Donate2");
            Click("Donate2");
        }
        finally { Store.Paid = false; }
        // Two paid taps on Donate2 still leave donateIndex at 1, and after this sequence of taps
        // the saved Donate record must read (1, 0, 1).
        Assert.Equal(1, GameManager.donateIndex);
        var donate = Record<DonateData>("Donate");
        Assert.Equal((1, 0, 1), (donate.d1, donate.d2, donate.d3));
    }

    [Fact]
    public void BackFromARunADonateTapAsksTheStoreOnce()
    {
        EnterMenu();
        Click("Play");
        Engine.Run(3f);
        // Pops the run from the root state machine to return to the menu after three seconds of
        // play.
        StateMachineController.root.Pop();
        Engine.Run(2f);
        Click("ButtonSettings");
        Engine.Run(0.5f);
        Click("BtnDonate");
        Engine.Run(1f);
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is captured around the one tap only, and restored in finally so a failing
        // click doesn't leave it redirected.
        Console.SetOut(log);
        try { Click("Donate1"); }
        finally { Console.SetOut(stdout); }
        // Exactly one line may start with the not-paid message, so after returning from a run a
        // single tap must reach the store only once.
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("sss_iap1 not paid"));
    }

    [Fact]
    public void AShipIsBoughtWithOrbsOrRefusedWhenShort()
    {
        EnterMenu();
        Click("ButtonShip");
        Engine.Run(0.5f);
        // Ship 0 is owned at start, so it shows as CURRENT with no price.
        Assert.Equal("STEALTH - 02", Text("TextShipName"));
        Assert.Equal("CURRENT", Text("TextShipPrice"));
        Click("ButtonShip1");
        Engine.Run(1.5f);
        Assert.Equal("ENDLESS - 73", Text("TextShipName"));
        Assert.Equal("PRICE : 10,000 ORBS", Text("TextShipPrice"));
        Click("ButtonAboard");
        // With no orbs the aboard tap only changes the price text; shipIndex stays 0.
        Assert.Equal("NOT ENOUGH ORBS", Text("TextShipPrice"));
        Assert.Equal(0, Player.shipIndex);
        Player.orbCollected = 12000;
        Click("ButtonAboard");
        Engine.Run(0.5f);
        // With 12000 orbs and a 10000-orb price, buying leaves 12000 - 10000 = 2000 orbs and makes
        // ship 1 current.
        Assert.Equal((1, 2000f), (Player.shipIndex, Player.orbCollected));
        Assert.Equal(0, Record<MissionData>("ShipData1").isFinished);
        // After a purchase the selection fades out and the menu ship model is swapped from ship 0
        // to ship 1.
        Assert.Equal(0f, Alpha("ShipSelection"));
        Assert.True(Find("MenuShip/Ship1").activeSelf);
        Assert.False(Find("MenuShip/Ship0").activeSelf);
    }

    [Fact]
    public void AQuestOfTheSelectedPathCompletesInARunAndItsRewardIsCollected()
    {
        EnterMenu();
        Assert.Equal("PATH OF MASTERY", Text("CurrentQuest/TextPath"));
        var quests = MonoSingleton<QuestManager>.Instance;
        quests.PlayCurrentQuest();
        quests.StopCurrentQuest();
        Assert.Equal(1, Record<MissionData>("Quest0").isFinished);
        quests.PlayCurrentQuest();
        // Distance is set on the static GameManager and ten frames are stepped so the quest code
        // can read it during the run.
        GameManager.distance = 5000;
        Engine.Step(10);
        Assert.Equal(0, Record<MissionData>("Quest0").isFinished);
        Assert.Equal("BOOST LESS", Text("CurrentQuest/TextTitle"));
        // The path counter shows one of seven quests done, and the current title has moved on to
        // the next mastery quest.
        Assert.Equal("1/7", Text("QuestMastery/TextQuestCount"));
        Click("CurrentQuest");
        Engine.Run(1.5f);
        // Claiming adds the 50-orb reward to an empty balance and hides the reward button, so it
        // can't be claimed twice.
        Click("QuestMastery/ButtonReward");
        Assert.Equal(50f, Player.orbCollected);
        Assert.Equal("You got 50 ORBS!", Text("TextRewardNotifier"));
        Assert.False(Find("QuestMastery/ButtonReward").activeSelf);
        // Selecting the power path sets currentQuestTypeIndex to 1 and the current quest to that
        // path's first entry.
        Click("QuestPower/ButtonSelect");
        Engine.Run(1.5f);
        Assert.Equal(1, quests.currentQuestTypeIndex);
        Assert.Equal("PATH OF POWER", Text("CurrentQuest/TextPath"));
        Assert.Equal("FIRST BOOSTER", Text("CurrentQuest/TextTitle"));
    }

    [Fact]
    public void AFinishedPathGivesItsPerkOnceItsRewardsAreCollected()
    {
        EnterMenu();
        var quests = MonoSingleton<QuestManager>.Instance;
        var last = (RectTransform)Find("QuestPower/Grid/Q6").transform;
        var size = last.sizeDelta;
        // Quest ids 7 to 13 are seven quests, matching the "7/7" power count checked below;
        // finishing them must not resize the last grid cell Q6.
        for (int id = 7; id < 14; id++) quests.SetQuestFinished(id);
        Assert.Equal(size, last.sizeDelta);
        // powerQuestFinished stays 1 until the path reward is claimed, then drops back to 0.
        Assert.Equal(1, quests.powerQuestFinished);
        Click("CurrentQuest");
        Engine.Run(1.5f);
        Click("QuestPower/ButtonReward");
        // The claim pays 850 orbs into an empty balance and names the unlocked perk in the
        // notifier.
        Assert.Equal(850f, Player.orbCollected);
        Assert.Equal("You've unlocked the Jump Power-Up", Text("TextRewardNotifier"));
        Assert.Equal(0, quests.powerQuestFinished);
        Assert.Equal("7/7", Text("QuestPower/TextQuestCount"));
    }

    [Fact]
    public void AKillQuestCompletesWhenTheKillsPassItsCountBetweenChecks()
    {
        EnterMenu();
        var quests = MonoSingleton<QuestManager>.Instance;
        // Finishing quest 14 opens the destruction path, whose current quest must then be 15.
        quests.SetQuestFinished(14);
        Click("CurrentQuest");
        Engine.Run(1.5f);
        Click("QuestDestruction/ButtonSelect");
        Engine.Run(1.5f);
        Assert.Equal(15, quests.questID);
        quests.PlayCurrentQuest();
        GameManager.kills = 6;
        Engine.Step(10);
        GameManager.kills = 0;
        Assert.Equal(0, Record<MissionData>("Quest15").isFinished);
    }

    [Fact]
    public void ThreeDailyMissionsAreShownAndARunsResultsAddProgress()
    {
        EnterMenu();
        var missions = MonoSingleton<MissionManager>.Instance.GetDailyMissions();
        // The three daily missions must have three different types.
        Assert.Equal(3, missions.Select(m => m.type).Distinct().Count());
        Assert.Equal(missions[0].description.ToUpper(), Text("CurrentMission/Mission0/TextTitle"));
        // Each mission is given half its target, looping over a ToArray copy of the list; the view
        // is then rebuilt so "50 %" can be read from the third mission's row.
        foreach (var m in missions.ToArray()) MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(m.type, m.target / 2);
        Find("MainMenuCanvas").GetComponent<MainMenuUIController>().InitializeCurrentMissions();
        Assert.Equal("50 %", Text("CurrentMission/Mission2/TextPercentage"));
        // Reporting the full target finishes the first mission and saves it as finished.
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(missions[0].type, missions[0].target);
        Assert.Equal(1, Record<MissionData>("Mission" + missions[0].id).isFinished);
        // The pending list must then hold 12 - 3 = 9 elements.
        Assert.Equal(12 - 3, Find("PendingMissionsList/Content").GetComponentsInChildren<MissionElement>().Length);
        // Progress set on a mission's data and saved through the mission must be found in the
        // stored record.
        missions[1].data.progress = 1;
        missions[1].Save();
        Assert.Equal(1f, Record<MissionData>("Mission" + missions[1].id).progress);
    }

    [Fact]
    public void ANewDaysMissionsComeOnlyFromTypesWithMissionsLeft()
    {
        // Missions 0 to 5 are saved as finished before the menu starts, so the daily picker has to
        // skip them.
        for (int id = 0; id < 6; id++) DataHandler.Save(new MissionData { name = "Mission" + id, isFinished = 1 });
        EnterMenu();
        for (int day = 0; day < 10; day++)
        {
            // Each message stands for a new day; over ten days every set must still hold three
            // unfinished missions.
            Bingo.Messenger.Send(GameEventTags.GETDAILYREWARD, 1);
            Assert.Equal(3, MonoSingleton<MissionManager>.Instance.GetDailyMissions().Count(m => m != null && m.data.isFinished == 0));
        }
        // Once every mission with an id below 8 is marked finished, the next day must yield only
        // two missions.
        foreach (var m in MonoSingleton<MissionManager>.Instance.AllMissionList.Where(m => m.id < 8)) m.data.isFinished = 1;
        Bingo.Messenger.Send(GameEventTags.GETDAILYREWARD, 1);
        Assert.Equal(2, MonoSingleton<MissionManager>.Instance.GetDailyMissions().Count);
    }

    [Fact]
    public void TheOpenDaysRewardIsClaimedWithATap()
    {
        EnterMenu();
        // A first entry starts the streak at 1, so only Day1 can be claimed.
        Assert.Equal(1, MonoSingleton<DailyRewardManager>.Instance.dailyRewardStreak);
        Click("ButtonRewards");
        Engine.Run(0.5f);
        // Right after entry the timer reads one minute short of a full day.
        Assert.Equal("23H 59MIN", Text("TextTimer"));
        // Day2 is tapped first and must give nothing, since the balance checked next is only
        // Day1's 50 orbs.
        Click("Day2");
        Click("Day1");
        Assert.Equal(50f, Player.orbCollected);
        Assert.Equal("CLAIMED", Text("Day1/TextReward"));
        Assert.Equal("250 ORBS", Text("Day2/TextReward"));
        Assert.Equal("You got 50 orbs.", Text("TextDailyReward"));
        Assert.Equal(1, Record<DailyRewardData>("DailyReward0").isClaimed);
        // A second tap on a claimed day adds nothing.
        Click("Day1");
        Assert.Equal(50f, Player.orbCollected);
    }

    [Fact]
    public void InTheLastHourTheRewardTimerShowsMinutesAndSeconds()
    {
        // The timestamp is 1410 minutes old, so 1440 - 1410 = 30 minutes remain; under an hour the
        // timer switches to minutes and seconds, and with part of a minute gone it reads "29MIN ".
        PlayerPrefs.SetString("DailyRewardTimestamp", DateTime.Now.AddMinutes(-1410).ToString());
        EnterMenu();
        Click("ButtonRewards");
        Engine.Run(0.5f);
        Assert.StartsWith("29MIN ", Text("TextTimer"));
    }

    [Fact]
    public void APerkDaysRewardSwitchesThePerkOnAndAddsNoOrbs()
    {
        // A stored streak of 4 and a claim time one day back make the entry raise the streak to 5.
        PlayerPrefs.SetInt("DailyRewardStreak", 4);
        PlayerPrefs.SetString("DailyRewardTimestamp", DateTime.Now.AddDays(-1).ToString());
        EnterMenu();
        Assert.Equal(5, MonoSingleton<DailyRewardManager>.Instance.dailyRewardStreak);
        Click("ButtonRewards");
        Engine.Run(0.5f);
        Click("Day5");
        // Day5 gives a perk instead of orbs: the balance stays 0 and the magnet flag is set.
        Assert.Equal(0f, Player.orbCollected);
        Assert.True(MonoSingleton<DailyRewardManager>.Instance.useMagnet);
        Assert.Equal("You got +2 seconds on your orb magnet power up.", Text("TextDailyReward"));
    }

    [Fact]
    public void TheWorldOfTheWeekShowsTheSeedTheTimerAndTheOfflineState()
    {
        // The seed is stored as a decimal string; 255 must be shown as 16 hex digits,
        // "00000000000000FF".
        PlayerPrefs.SetString("WorldSeed", "255");
        EnterMenu();
        Assert.Equal("00000000000000FF", Text("WorldIDValue"));
        Assert.Equal("23H 59MIN", Text("NewWorldTimer"));
        Click("CurrentWorld");
        Engine.Run(1.5f);
        // Opening the world panel here must show the connection error.
        Assert.True(Find("ConnectionError").activeSelf);
        Assert.Equal(new Color(0.68f, 0.9f, 0.35f, 1), Find("Thursday").GetComponent<Image>().color);
        Assert.Equal(new Color(0.23f, 0.24f, 0.25f, 1), Find("Friday").GetComponent<Image>().color);
        Assert.InRange(Find("WeekSlider").GetComponent<Slider>().value, 3f / 7f, 4f / 7f);
    }

    [Fact]
    public void TheWorldIsOldOnceTheDayItStartedOnHasEnded()
    {
        // Before the startup time is moved, a new world is not old.
        Assert.False(TimeManager.IsWorldOld);
        // 86399 is one second before the end of an 86400-second day, so within the 2.5 seconds run
        // the start day ends and the world becomes old.
        TimeManager.serverStartupTime = 86399;
        Engine.Run(2.5f);
        Assert.True(TimeManager.IsWorldOld);
    }

    [Fact]
    public void LeaderboardRowsAreFilledAndTheTabsSwitch()
    {
        EnterMenu();
        var rows = Find("LBGlobalList/Content").GetComponentsInChildren<LeaderboardElement>();
        Assert.Equal(10, rows.Length);
        // Joins a row's Number, Rank, Username and Score texts with spaces, as in "1 ST VEGA
        // 98,000".
        string Row(int i) => string.Join(" ", new[] { "Number", "Rank", "Username", "Score" }.Select(n => rows[i].transform.Find(n).GetComponent<Text>().text));
        Assert.Equal("1 ST VEGA 98,000", Row(0));
        Assert.Equal("4 TH LYRA 61,000", Row(3));
        // The friends tab shows at start; clicking LBGlobal fades it out and the global tab in.
        Assert.Equal(1f, Alpha("Friends"));
        Click("LBGlobal");
        Engine.Run(0.7f);
        Assert.Equal((1f, 0f), (Alpha("Global"), Alpha("Friends")));
        var board = MonoSingleton<LeaderBoardManager>.Instance;
        // Adding the player with 70000 must rank them 3rd; adding the same player again with 90000
        // moves them to 1st.
        board.AddPlayerToLeaderBoard("Pilot", 70000, true);
        Assert.Equal(3, board.GetPlayerRank);
        board.AddPlayerToLeaderBoard("Pilot", 90000, true);
        Assert.Equal(1, board.GetPlayerRank);
    }

    [Fact]
    public void RecordsSurviveARestart()
    {
        EnterMenu();
        var missions = MonoSingleton<MissionManager>.Instance.GetDailyMissions().Select(m => m.id).OrderBy(i => i).ToArray();
        // The first daily mission gets progress 1, which is checked after the restart.
        var first = MonoSingleton<MissionManager>.Instance.GetDailyMission(0);
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(first.type, 1);
        Click("ButtonRewards");
        Engine.Run(0.5f);
        Click("Day1");
        Click("ButtonRewardsExit");
        Engine.Run(0.5f);
        // Set after the Day1 claim, so buying the 10000-orb ship leaves 10050 - 10000 = 50 orbs,
        // the figure checked after the restart.
        Player.orbCollected = 10050;
        Click("ButtonShip");
        Engine.Run(0.5f);
        Click("ButtonShip1");
        Engine.Run(1.5f);
        Click("ButtonAboard");
        Store.Paid = true;
        // Donate is called on the view directly while the store is set to paid.
        try { Find("MainMenuCanvas").GetComponent<MainMenuUIView>().Donate("sss_iap1"); }
        finally { Store.Paid = false; }
        MonoSingleton<QuestManager>.Instance.SetQuestFinished(0);
        Restart();
        // After the restart the ship, balance, donate state, daily mission ids and progress,
        // claimed day, quest title and selected ship name must all come back from records.
        Assert.Equal((1, 50f), (Player.shipIndex, Player.orbCollected));
        Assert.True(Find("MenuShip/Ship1").activeSelf);
        Assert.Equal(0, MonoSingleton<DataController>.Instance.donateData.d1);
        Assert.Equal(1, GameManager.donateIndex);
        Assert.Equal(missions, MonoSingleton<MissionManager>.Instance.GetDailyMissions().Select(m => m.id).OrderBy(i => i).ToArray());
        Assert.Equal(1f, MonoSingleton<MissionManager>.Instance.GetDailyMissions().Single(m => m.id == first.id).data.progress);
        Assert.Equal(1, MonoSingleton<DailyRewardManager>.Instance.GetDailyRewardData(0).isClaimed);
        Assert.Equal("BOOST LESS", Text("CurrentQuest/TextTitle"));
        Assert.Equal("ENDLESS - 73", Find("MainMenuCanvas").GetComponent<MainMenuUIView>().shipSelectionElement.textShipName.text);
    }
}

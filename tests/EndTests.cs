// R10-R13 and M3's way back: pause, crash and continue, results, restart, back to the menu, ghosts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bingo.Talrorex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EndTests : GameTest
{
    static GameStateMachineController Game => (GameStateMachineController)StateMachineController.root;
    static InGameStateMachineController Run => (InGameStateMachineController)StateMachineController.current;
    static DataController Data => MonoSingleton<DataController>.Instance;
    static Button Button(string path) => Layout.Find(path).GetComponent<Button>();
    static float Alpha(string path) => Layout.Find(path).GetComponent<CanvasGroup>().alpha;
    /// <summary>
    /// The results box inside the game-over panel; its activeSelf tells whether the results are
    /// shown.
    /// </summary>
    static GameObject Results => Layout.Find("GameOverPanel_v2/ImageBoxPanel");

    // A box of the first sector's pattern put in the ship's path: the ship hits it.
    static void Crash()
    {
        var box = Object.Instantiate(Resources.Load<GameObject>("WorldEditor/Patterns2/Sector1/p1_1").transform.Find("Tilting/Box").gameObject);
        // Placed at the ship's x and 300 ahead, at a height of 100, so the ship meets it within
        // the second that Until allows.
        box.transform.position = new Vector3(Ship.position.x, 100f, Ship.position.z + 300f);
        Until(() => Run.currentMonoState is GameOverStateController, 1f);
        Object.Destroy(box);
    }

    static void CrashToContinue()
    {
        Crash();
        // Waits up to 8 s for the continue countdown to read 4, which means the continue panel is
        // up and its buttons can be checked.
        Until(() => Label("ContinuePanel/TextTime").text == "4", 8f);
    }

    static void EndRun(Action beforeResults = null)
    {
        CrashToContinue();
        beforeResults?.Invoke();
        Click("ContinuePanel/ButtonEndRun");
        Until(() => Results.activeSelf, 1f);
        Engine.Run(6f);
    }

    static Dictionary<string, object> Saved(string record) => (Dictionary<string, object>)MiniJSON.Json.Deserialize(PlayerPrefs.GetString(record));

    [Fact]
    public void PauseShowsAQuoteCountsThreeTwoOneAndResumesOrQuitsToTheMenu()
    {
        var run = Play();
        Click("ButtonPause");
        Engine.Run(0.5f);
        Assert.IsType<PauseStateController>(run.currentMonoState);
        Assert.Equal(0f, Time.timeScale);
        // The shown quote must be one line of the quotes file in capitals, split on newlines.
        var quotes = Resources.Load<TextAsset>("Data/PauseQuotesData").text.ToUpper().Split('\n');
        Assert.Contains(Label("TextRandomQuotes").text, quotes);
        Assert.Equal(1f, Alpha("PauseState"));
        float z = Ship.position.z;
        Engine.Run(1f);
        Assert.Equal(z, Ship.position.z);

        Click("PausePanel/ButtonResume");
        var counted = new List<string>();
        var count = Label("TextCountDown");
        // Collects each countdown text while the label is nearly full size and differs from the
        // last one, until the run state is back, so a 3, 2, 1 countdown gives exactly those three
        // entries.
        Until(() =>
        {
            if (count.rectTransform.localScale.x > 0.9f && count.text != "" && counted.LastOrDefault() != count.text) counted.Add(count.text);
            return run.currentMonoState is InGameStateController;
        }, 5f);
        Assert.Equal(new[] { "3", "2", "1" }, counted);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.5f);
        // Half a second after resuming the label has shrunk to zero scale, and the ship has
        // covered more than 200 units since the pause.
        Assert.Equal(Vector3.zero, count.rectTransform.localScale);
        Assert.True(Ship.position.z > z + 200f);

        Click("ButtonPause");
        Engine.Run(0.5f);
        // Quitting from pause must lead to the main menu machine with the time scale back at 1.
        Click("PausePanel/ButtonMain");
        Engine.Run(2f);
        Assert.IsType<MainMenuStateMachineController>(Game.currentMonoState);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RestartFromPauseStartsANewRunThatCountsItsDistanceAndSteers()
    {
        var run = Play();
        Engine.Run(3f);
        Click("ButtonPause");
        Engine.Run(0.5f);
        Click("PausePanel/ButtonRestart");
        Engine.Run(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Ship.position.z < 2000f);
        Play(false);
        Assert.InRange(run.GetShipDistance(), 0f, 1500f);
        Engine.Run(1f);
        Assert.InRange(run.GetShipDistance(), 500f, 3000f);
        // A swipe of -300 steers left, taking x below -10 within half a second.
        Swipe(-300f);
        Engine.Run(0.5f);
        Assert.True(Ship.position.x < -10f);
    }

    [Fact]
    public void ACrashOffersAContinueThatOrbsPayAndTheRunGoesOnOnceARun()
    {
        var run = Play();
        // 600 orbs pay a 500-orb continue and leave the 100 asserted below.
        Data.playerData.orbCollected = 600;
        CrashToContinue();
        Assert.True(Button("ContinuePanel/ButtonOrbs").interactable);
        Assert.True(Button("ContinuePanel/ButtonAds").interactable);
        Assert.False(Layout.Find("ContinuePanel/ButtonFree").activeSelf);
        Click("ContinuePanel/ButtonOrbs");
        Assert.Equal(100f, Data.playerData.orbCollected);
        Until(() => run.currentMonoState is InGameStateController, 1f);
        Until(() => run.shipController.IsControlEnabled(), 5f);
        float z = Ship.position.z;
        Engine.Run(1f);
        Assert.True(Ship.position.z > z + 500f);

        // A second crash in the same run goes straight to the results, with the continue panel
        // left transparent.
        Engine.Run(5f);
        Crash();
        Until(() => Results.activeSelf, 8f);
        Assert.Equal(0f, Alpha("GameOverState/ContinuePanel"));
    }

    [Fact]
    public void WithoutOrbsAnAdPaysTheContinue()
    {
        var run = Play();
        CrashToContinue();
        // Without orbs the orb button is disabled, so the ad pays; time runs at scale 1 again
        // right after the click.
        Assert.False(Button("ContinuePanel/ButtonOrbs").interactable);
        Click("ContinuePanel/ButtonAds");
        Assert.Equal(1f, Time.timeScale);
        Until(() => run.shipController.IsControlEnabled(), 5f);
        Assert.IsType<InGameStateController>(run.currentMonoState);
    }

    [Fact]
    public void TheFreeContinueOfASundayHidesTheOrbAndAdButtonsOnlyThatDay()
    {
        // The server time is set to noon UTC on a Sunday, the day that offers a free continue,
        // which replaces the ad button.
        TimeManager.hasServerTime = true;
        TimeManager.serverStartupTime = new DateTimeOffset(2026, 12, 20, 12, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
        Play();
        EndRun(() =>
        {
            Assert.True(Layout.Find("ContinuePanel/ButtonFree").activeSelf);
            Assert.False(Layout.Find("ContinuePanel/ButtonAds").activeSelf);
        });
        Click("ImageBoxPanel/ButtonRestart");
        Engine.Run(1.5f);
        // 86400 s moves the server time one day on, to Monday, where the free button is gone and
        // ads and orbs are offered again.
        TimeManager.serverStartupTime += 86400;
        Play(false);
        CrashToContinue();
        Assert.False(Layout.Find("ContinuePanel/ButtonFree").activeSelf);
        Assert.True(Layout.Find("ContinuePanel/ButtonAds").activeSelf);
        Assert.True(Layout.Find("ContinuePanel/ButtonOrbs").activeSelf);
    }

    [Fact]
    public void TheEndOfARunShowsTheResultsSavesTheBestsAndProgressesTheMissions()
    {
        // Only daily missions of distance, sector and multiplier type, which this run must
        // advance; at least one must be there.
        var missions = MonoSingleton<MissionManager>.Instance.GetDailyMissions()
            .Where(m => m.type == MissionType.Distance || m.type == MissionType.Sector || m.type == MissionType.Multiplier).ToArray();
        Assert.NotEmpty(missions);
        float[] progress = null;
        Play();
        Engine.Run(2f);
        // Progress is read while the continue panel is up, before the end of the run adds to it.
        EndRun(() => progress = missions.Select(m => m.data.progress).ToArray());
        var level = Data.levelData;
        Assert.True(level.distance > 1000f);
        // With the invariant culture, a distance of 12345.6 shows as "12,346m".
        Assert.Equal(string.Format("{0:n0}m", Mathf.RoundToInt(level.distance)), Label("Distance/TextDistanceScore").text);
        // A first run's distance is also its best; the best-score badge is at full scale and the
        // ship's best equals its z.
        Assert.Equal(level.distance, level.distanceBestScore);
        Assert.Equal(Vector3.one, Layout.Find("ImageScoreBest").transform.localScale);
        Assert.Equal(Ship.position.z, Data.playerData.shipBestDistance);
        Assert.Equal(string.Format("{0}", Mathf.RoundToInt(level.orb)), Label("Orb/TextOrbScore").text);
        for (int i = 0; i < missions.Length; i++) Assert.True(missions[i].data.progress > progress[i]);

        Click("ImageBoxPanel/ButtonMain");
        Assert.Equal((double)level.distanceBestScore, Convert.ToDouble(Saved("Level")["distanceBestScore"]));
        Assert.Equal((double)Ship.position.z, Convert.ToDouble(Saved("Player")["shipBestDistance"]));
        Engine.Run(2f);
        Assert.IsType<MainStateController>(Assert.IsType<MainMenuStateMachineController>(Game.currentMonoState).currentMonoState);
        Assert.False(Layout.Find("InGameStateMachine").activeSelf);
        // The profile shows the distance as "{0:N0} M", e.g. 12,346 M for a z of 12345.6.
        Assert.Equal(string.Format("{0:N0} M", Mathf.RoundToInt(Ship.position.z)), Label("ProfileStats/Distance/TextScore").text);
        var daily = MonoSingleton<MissionManager>.Instance.GetDailyMissions();
        int m = daily.IndexOf(missions[0]);
        // The mission's percentage, found by its index in the daily list, is progress over target
        // rounded: 1500 of 5000 reads "30 %".
        Assert.Equal(string.Format("{0} %", Mathf.RoundToInt(missions[0].data.progress / missions[0].target * 100)), Label("CurrentMission/Mission" + m + "/TextPercentage").text);
        Assert.NotEqual("0 %", Label("CurrentMission/Mission" + m + "/TextPercentage").text);
    }

    [Fact]
    public void RestartFromTheResultsStartsANewRunFromNought()
    {
        var run = Play();
        EndRun();
        Click("ImageBoxPanel/ButtonRestart");
        Engine.Run(1.5f);
        // After a restart from results, the run machine is back in play and the results are
        // hidden, with distance counted from the start.
        Assert.IsType<InGameStateController>(run.currentMonoState);
        Assert.False(Results.activeSelf);
        Play(false);
        Assert.InRange(run.GetShipDistance(), 0f, 1500f);
    }

    static void GhostFlies(string ghost)
    {
        // A ghost counts as flying when its model is shown and moves more than 200 in half a
        // second.
        var model = Layout.Find(ghost + "/Model");
        Assert.True(model.activeSelf);
        float z = model.transform.position.z;
        Engine.Run(0.5f);
        Assert.True(model.transform.position.z > z + 200f);
    }

    [Fact]
    public void TheBestRunIsFilmedWithItsSeedAndTheLastAndBestGhostsFlyInTheNextRuns()
    {
        PlayerPrefs.SetString("WorldSeed", "12345");
        Play();
        Engine.Run(2f);
        EndRun();
        string film = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Film.txt"));
        // The film ends with the seed as 16 upper-case hex digits, 12345 giving 0000000000003039,
        // and begins with a nested list.
        Assert.EndsWith(12345UL.ToString("X16"), film);
        Assert.StartsWith("[[", film);

        Click("ImageBoxPanel/ButtonRestart");
        Play(false);
        GhostFlies("LastRunShip");
        GhostFlies("BestShip");

        // A new start of the app: the last-run ghost is hidden while the best one still flies.
        Engine.Reset();
        Layout.Load();
        Engine.Step();
        Play();
        Assert.False(Layout.Find("LastRunShip/Model").activeSelf);
        GhostFlies("BestShip");
    }

    [Fact]
    public void GhostsFlyAgainAfterARestartOrAQuitFromPause()
    {
        Play();
        Engine.Run(2f);
        EndRun();
        Click("ImageBoxPanel/ButtonMain");
        Engine.Run(2f);
        Play();
        Click("ButtonPause");
        Engine.Run(0.5f);
        Click("PausePanel/ButtonRestart");
        Engine.Run(1.5f);
        Play(false);
        GhostFlies("BestShip");
        Click("ButtonPause");
        Engine.Run(0.5f);
        Click("PausePanel/ButtonMain");
        Engine.Run(2f);
        Play();
        GhostFlies("BestShip");
    }
}

// R1-R4, R9: a run played from the layout: the intro, flying and steering, the seeded world, obstacles, score.
using System;
using System.Linq;
using Bingo;
using Bingo.Talrorex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tests that play runs from the layout and read results from labels, transforms and static game
/// state.
/// </summary>
public class RunTests : GameTest
{
    /// <summary>
    /// The labels show numbers with thousands separators, so commas are stripped before parsing.
    /// </summary>
    static float Distance => float.Parse(Label("DistancePanel/TextDistance").text.Replace(",", ""));
    static int Score => int.Parse(Label("InGamePanel/TextScore").text.Replace(",", ""));
    /// <summary>
    /// Active tiles of the first pattern in TerrainManager's first pattern set.
    /// </summary>
    static Pattern[] Tiles => MonoSingleton<TerrainManager>.Instance.patternDictionary[0].patterns[0].patternPool
        .Where(t => t.activeSelf).Select(t => t.GetComponent<Pattern>()).ToArray();

    // A wall 9 units beside the ship's path, ahead: the ship passes it without touching.
    static void NearMiss()
    {
        // The box is 4 wide, so its near face is 9 - 2 = 7 units to the ship's side; it is
        // destroyed after half a second so it can't be hit later in the test.
        var wall = new GameObject("Wall") { layer = 10 };
        wall.AddComponent<BoxCollider>().size = new Vector3(4f, 60f, 200f);
        wall.transform.position = Ship.position + new Vector3(9f, 0f, 200f);
        Engine.Run(0.5f);
        Object.Destroy(wall);
    }

    [Fact]
    public void FirstRunShowsHowToPlayThenSectorAccessAndLaterRunsOnlyTheSectorIntro()
    {
        var title = Label("Intro/TextTitle");
        var tap = Layout.Find("Intro/ButtonTap").GetComponent<Button>();
        Click("Play");
        // A first run shows the how-to-play intro, and its tap button becomes interactable only
        // after a delay.
        Until(() => title.text == "HOW TO PLAY", 5f);
        var run = (InGameStateMachineController)StateMachineController.current;
        Assert.True(Layout.Find("Intro/Intro1").activeSelf);
        Until(() => tap.interactable, 1f);
        Click("Intro/ButtonTap");
        Engine.Run(0.5f);
        Assert.Equal("SECTOR ACCESS", title.text);
        Assert.True(Layout.Find("Intro/Intro2").activeSelf);
        // getOffsetOnce is still false while the sector intro shows and must turn true within four
        // seconds; control follows about a second later.
        Assert.False(run.getOffsetOnce);
        Until(() => run.getOffsetOnce, 4f);
        Engine.Run(1f);
        Assert.True(run.shipController.IsControlEnabled());
        Assert.Equal(1f, Layout.Find("InGameState/InGamePanel").GetComponent<CanvasGroup>().alpha);

        // Popping the root returns to the menu; the next Play is checked through the same run
        // controller.
        StateMachineController.root.Pop();
        Engine.Run(1f);
        Click("Play");
        Engine.Run(1.2f);
        Assert.False(run.shipController.IsControlEnabled());
        bool howToPlay = false;
        // howToPlay latches with |=, so a how-to-play title seen on any frame is remembered even
        // if it is gone when the wait ends at Intro2.
        Until(() => (howToPlay |= title.text == "HOW TO PLAY") || Layout.Find("Intro/Intro2").activeSelf, 3f);
        Assert.False(howToPlay);
        Assert.Equal("SECTOR ACCESS", title.text);
        Assert.Equal("1", Label("Intro/TextSector").text);
        Until(() => run.shipController.IsControlEnabled(), 5f);
    }

    [Fact]
    public void TheShipFliesForwardHoversShowsItsDistanceAndTurnsOnASwipeOrATilt()
    {
        var run = Play();
        float z = Ship.position.z, distance = Distance, speed = run.shipController.model.shipSpeed;
        Engine.Run(1f);
        // Over one second both z and the shown distance must grow by the model's shipSpeed within
        // 20, so the speed is in units per second and the distance label follows z.
        Assert.InRange(Ship.position.z - z, speed - 20f, speed + 20f);
        Assert.InRange(Distance - distance, speed - 20f, speed + 20f);
        // The ship hovers between 25 and 33 units up.
        Assert.InRange(Ship.position.y, 25f, 33f);

        float x = Ship.position.x;
        // A 300-pixel swipe right must move the ship more than 5 units right within half a second;
        // the left swipe must move it back.
        Swipe(300f);
        Engine.Run(0.5f);
        Assert.True(Ship.position.x > x + 5f);
        x = Ship.position.x;
        Swipe(-300f);
        Engine.Run(0.5f);
        Assert.True(Ship.position.x < x - 5f);

        // false switches to tilt; a -0.5 x tilt must move the ship over 100 units left in one
        // second. Both the tilt and the control method are static, so they are put back at the
        // end.
        SettingsController.UpdateControlMethod(false);
        Input.acceleration = new Vector3(-0.5f, 0f, 0f);
        x = Ship.position.x;
        Engine.Run(1f);
        Assert.True(Ship.position.x < x - 100f);
        Input.acceleration = Vector3.zero;
        SettingsController.UpdateControlMethod(true);
    }

    [Fact]
    public void TilesRecycleAheadGatesAreLaidAndTheExitGateOpensTheNextSectorWithItsIntroAndColour()
    {
        var run = Play();
        var manager = MonoSingleton<TerrainManager>.Instance;
        // The rearmost tile starts ahead of the ship; once it moves it must be over 5000 units
        // ahead, recycled from behind the ship to the front.
        var back = Tiles.OrderBy(t => t.transform.position.z).First().transform;
        float z = back.position.z;
        Assert.True(z > Ship.position.z);
        Assert.False(manager.entryPoints[0][0].activeSelf);
        Until(() => manager.entryPoints[0][0].activeSelf, 6f);
        // The first entry gate appears at a run distance of 3000 to 3100, with the next gate
        // already over 2000 units ahead.
        Assert.InRange(run.GetShipDistance(), 3000f, 3100f);
        Assert.True(manager.entryPoints[0][1].transform.position.z > Ship.position.z + 2000f);
        Until(() => back.position.z != z, 10f);
        Assert.True(back.position.z > Ship.position.z + 5000f);
        Assert.True(Ship.position.z > z);

        // Reaching sector 2 may take up to 45 seconds; then the ship must be within 50 units of
        // the exit gate and the intro and panel must show sector 2.
        Until(() => run.levelController.GetCurrentLevel() == 2, 45f);
        Assert.True(manager.exitPoints[1].activeSelf);
        Assert.InRange(Ship.position.z - manager.exitPoints[1].transform.position.z, -50f, 50f);
        Assert.Equal("NEW SECTOR ACCESS", Label("Intro/TextTitle").text);
        Assert.Equal("2", Label("Intro/TextSector").text);
        Assert.Equal("SECTOR 2", Label("InGamePanel/TextSector").text);
        Engine.Run(1f);
        // A second later the sector light has the second level colour, index 1.
        Assert.Equal(run.levelController.model.levelColors[1], Layout.Find("Level/SectorLight").GetComponent<Light>().color);
        Until(() => Layout.Find("InGameState/InGamePanel").GetComponent<CanvasGroup>().alpha == 1f, 5f);
        Assert.InRange(Ship.position.y, 25f, 33f);
    }

    [Fact]
    public void ARunStartedPastTheHundredthSectorStillLaysItsTiles()
    {
        // The sector is set on the layout's LevelModel before Play so the run starts at 101.
        Layout.Find("Level").GetComponent<LevelModel>().sector = 101;
        Play();
        var laid = MonoSingleton<TerrainManager>.Instance.patternDictionary.SelectMany(s => s.patterns).SelectMany(p => p.patternPool).Where(t => t.activeSelf).ToList();
        // Nine tiles across all pattern sets must be active, at least one of them ahead of the
        // ship.
        Assert.Equal(9, laid.Count);
        Assert.True(laid.Max(t => t.transform.position.z) > Ship.position.z);
    }

    [Fact]
    public void ObstaclesWaitForTheShipThenGrowTiltMoveRotateAndStomp()
    {
        Play();
        // The last centred tile is the farthest one on the ship's line, so its obstacles are still
        // idle at the start.
        var tile = Tiles.Where(t => Mathf.Abs(t.transform.position.x) < 1f).OrderBy(t => t.transform.position.z).Last().transform;
        var parts = new[] { "Growing", "Tilting", "Moving", "Rotating", "Stomping" }.Select(n => tile.Find(n).GetChild(0)).ToArray();
        var poses = parts.Select(p => (p.localPosition, p.localRotation, p.localScale)).ToArray();
        // Start poses: the growing part has no height and the stomper sits at 300.
        Assert.Equal(0f, parts[0].localScale.y);
        Assert.Equal(300f, parts[4].localPosition.y);
        Until(() => Ship.position.z > tile.position.z - 1000f, 15f);
        // Up to 1000 units before the tile every part keeps its start pose; 1000 units past it
        // each has acted: grown to 200, tilted to 270 degrees, moved left, rotated off zero,
        // stomped below 300.
        Assert.Equal(poses, parts.Select(p => (p.localPosition, p.localRotation, p.localScale)));
        Until(() => Ship.position.z > tile.position.z + 1000f, 5f);
        Assert.Equal(200f, parts[0].localScale.y);
        Assert.Equal(270f, parts[1].localEulerAngles.z, 1f);
        Assert.True(parts[2].localPosition.x < 0f);
        Assert.InRange(parts[3].localEulerAngles.z, 10f, 350f);
        Assert.True(parts[4].localPosition.y < 300f);
    }

    [Fact]
    public void ScoreIsDistanceTimesMultiplierPlusNearMissStatusAndKillBonusesAndMissionsShowANotice()
    {
        var run = Play();
        for (int i = 0; i < 10; i++) run.UpdateCollectedOrbs();
        Engine.Run(0.5f);
        // Ten collected orbs raise the multiplier label to "2x ".
        Assert.Equal("2x ", Label("MultiplierPanel/TextMultiplier").text);
        NearMiss();
        Assert.Equal("NEAR MISS!", Label("InGamePanel/TextStatus").text);
        Assert.Equal(1f, GameManager.nearMiss);
        Messenger.Send(GameEventTags.UPDATEOVERTAKE);
        // The kill is placed 400 units ahead of the ship.
        Messenger.Send(GameEventTags.UPDATEKILLEDENEMY, Ship.position + Vector3.forward * 400f);
        Engine.Run(1f);
        Assert.Equal("OVERTAKE!", Label("InGamePanel/TextStatus").text);
        // The score must be twice the distance plus 15500, within 1: the near miss, overtake and
        // kill together add 15500 on top of the distance at the 2x multiplier.
        Assert.InRange(Score, run.GetShipDistance() * 2f + 15499f, run.GetShipDistance() * 2f + 15501f);

        var mission = MonoSingleton<MissionManager>.Instance.GetDailyMissions().First(m => m != null);
        Messenger.Send(GameEventTags.ONCOMPLETEDMISSION, mission.type, 1f);
        Engine.Run(0.5f);
        // The completed-mission notice must slide in to anchored x 0 within half a second.
        Assert.Equal(mission.description + " - COMPLETED!", Label("ImageMissionNotifier/TextMissionCompleted").text);
        Assert.Equal(0f, Label("ImageMissionNotifier/TextMissionCompleted").rectTransform.anchoredPosition.x);
    }

    [Fact]
    public void AKillsScorePopUpRisesFromTheEnemysPlaceOnTheScreen()
    {
        var run = Play();
        var at = Ship.position + Vector3.forward * 400f;
        var label = Label("enemyScoreText").rectTransform;
        // FollowPosition gives the enemy's place on the screen; 0.55 seconds later the pop-up must
        // keep that x and sit 40 to 70 above it.
        var start = run.inGameStateController.view.FollowPosition(at);
        Messenger.Send(GameEventTags.UPDATEKILLEDENEMY, at);
        Engine.Run(0.55f);
        Assert.Equal(start.x, label.anchoredPosition.x, 1);
        Assert.InRange(label.anchoredPosition.y - start.y, 40f, 70f);
    }

    [Fact]
    public void ASecondRunStartsFromANoughtScoreAndNearMissCount()
    {
        Play();
        NearMiss();
        // The kill is placed at the ship's own position.
        Messenger.Send(GameEventTags.UPDATEKILLEDENEMY, Ship.position);
        Engine.Run(1f);
        StateMachineController.root.Pop();
        Engine.Run(1f);
        var run = Play();
        NearMiss();
        Engine.Run(1f);
        // The second run must count one near miss and score its distance plus 5000, within 1, so
        // nothing from the first run's near miss, kill or score carries over.
        Assert.InRange(Score, run.GetShipDistance() + 4999f, run.GetShipDistance() + 5001f);
        Assert.Equal(1f, GameManager.nearMiss);
    }

    [Fact]
    public void TheSameWorldSeedLaysTheSameSectorsAndAnotherSeedOthers()
    {
        // Resets the engine, stores the seed, loads the layout and starts a run, then turns its
        // 100-entry randIndex table into one string of pattern ids and indices, so two seeds can
        // be compared in a single assertion.
        string Table(string seed)
        {
            Engine.Reset();
            PlayerPrefs.SetString("WorldSeed", seed);
            Layout.Load();
            Engine.Step();
            Click("Play");
            Engine.Run(1.2f);
            var table = ((InGameStateMachineController)StateMachineController.current).terrainController.randIndex;
            Assert.Equal(100, table.Count);
            return string.Join(";", table.SelectMany(s => s.pool).Select(p => p.patternID + ":" + string.Join(",", p.index)));
        }
        string first = Table("12345");
        // The same seed must give the same table, and a different seed a different one.
        Assert.Equal(first, Table("12345"));
        Assert.NotEqual(first, Table("67890"));
    }
}

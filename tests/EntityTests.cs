// R5-R8, R14: orbs, power-ups, boosts, enemies and their shots, and the head start, in runs played from the layout.
using System;
using System.Linq;
using Bingo.Talrorex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EntityTests : EngineTest
{
    public EntityTests()
    {
        UnityEngine.Random.InitState(5);
        Layout.Load();
        Engine.Step();
    }

    static Transform Ship => Layout.Find("World/Ship").transform;
    static Text Label(string path) => Layout.Find(path).GetComponent<Text>();
    static int Number(string path) => int.Parse(Label(path).text.Replace(",", "").TrimEnd('x', ' '));
    static void Click(string name) => Layout.Find(name).GetComponent<Button>().OnPointerClick(new PointerEventData());
    static T[] Active<T>(string pool) where T : Component => Layout.Find(pool).GetComponentsInChildren<T>().OrderBy(c => c.transform.position.z).ToArray();

    static void Until(Func<bool> done, float seconds)
    {
        for (float t = 0f; !done(); t += Engine.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Step();
        }
    }

    // Play from the menu, then frames until the intro is over and the ship is under control.
    static InGameStateMachineController Play()
    {
        Click("Play");
        Engine.Run(1.2f);
        var run = Assert.IsType<InGameStateMachineController>(StateMachineController.current);
        Until(() => run.shipController.IsControlEnabled(), 12f);
        return run;
    }

    // Holds a finger on the left or right half of the screen (tap steering) until the ship coasts to x.
    static void Steer(float x)
    {
        var body = Ship.GetComponent<Rigidbody>();
        for (int i = 0; i < 120 && (Mathf.Abs(Ship.position.x - x) > 3f || Mathf.Abs(body.velocity.x) > 20f); i++)
        {
            float miss = x - (Ship.position.x + body.velocity.x / 4f);
            if (Mathf.Abs(miss) > 2f) Input.QueueTouches(new Touch { position = new Vector2(miss < 0 ? 10 : Screen.width - 10, 500), phase = TouchPhase.Stationary });
            Engine.Step();
        }
    }

    [Fact]
    public void OrbsArePlacedInLinesCountedOnceEachAndAMagnetPullsThemInUntilTenRaiseTheMultiplier()
    {
        var run = Play();
        var orbs = Active<Orb>("Orbs");
        Assert.Equal(30, orbs.Length);
        for (int i = 1; i < 30; i++) Assert.Equal(100f, orbs[i].transform.position.z - orbs[i - 1].transform.position.z, 2);
        Assert.All(orbs, o => Assert.Equal(5f, o.transform.position.y));
        Assert.Equal(orbs[1].transform.position.x, orbs[3].transform.position.x);

        Steer(orbs[2].transform.position.x);
        Until(() => Ship.position.z > orbs[3].transform.position.z + 30f, 3f);
        Engine.Run(0.3f);
        int taken = orbs.Count(o => !o.transform.GetChild(0).gameObject.activeSelf);
        Assert.InRange(taken, 3, 5);
        Assert.Equal(taken + " ORBS", Label("OrbLine/TextOrbCount").text);
        orbs[2].PlayDestruction();
        Assert.Equal(taken, MonoSingleton<DataController>.Instance.levelData.orb);
        Assert.Equal("1x ", Label("TextMultiplier").text);

        var next = orbs.First(o => o.transform.position.z > Ship.position.z + 300f && Mathf.Abs(o.transform.position.x - Ship.position.x) > 30f);
        run.shipController.view.Magnet();
        Assert.Equal("MAGNET!", Label("InGamePanel/TextStatus").text);
        Until(() => next.transform.position.z - Ship.position.z < 20f, 2f);
        Assert.Equal(Ship.position.x, next.transform.position.x, 1);
        Until(() => MonoSingleton<DataController>.Instance.levelData.orb >= 10, 3f);
        Engine.Run(0.5f);
        Assert.Equal("2x ", Label("TextMultiplier").text);
    }
}

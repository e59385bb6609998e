// Shared set-up for tests that play the game from its layout: load it, click, wait, play, swipe.
using System;
using Bingo.Talrorex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public abstract class GameTest : EngineTest
{
    protected GameTest()
    {
        UnityEngine.Random.InitState(5);
        Layout.Load();
        Engine.Step();
    }

    protected static Transform Ship => Layout.Find("World/Ship").transform;
    protected static Text Label(string path) => Layout.Find(path).GetComponent<Text>();
    protected static void Click(string path) => Layout.Find(path).GetComponent<Button>().OnPointerClick(new PointerEventData());

    protected static void Until(Func<bool> done, float seconds)
    {
        for (float t = 0f; !done(); t += Engine.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Step();
        }
    }

    // From the menu (or a restart) until the intro is over and the ship is under control.
    protected static InGameStateMachineController Play(bool fromMenu = true)
    {
        if (fromMenu) Click("Play");
        Engine.Run(1.2f);
        var run = Assert.IsType<InGameStateMachineController>(StateMachineController.current);
        Until(() => run.shipController.IsControlEnabled(), 12f);
        return run;
    }

    // As the host's swipe: a finger down at the centre, moved dx pixels over five frames, then lifted.
    protected static void Swipe(float dx)
    {
        var at = new Vector2(Screen.width / 2, Screen.height / 2);
        for (int i = 0; i < 6; i++)
        {
            Input.QueueTouches(new Touch { position = at + new Vector2(dx * i / 5f, 0f), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            Engine.Step();
        }
        Input.QueueTouches(new Touch { position = at + new Vector2(dx, 0f), phase = TouchPhase.Ended });
        Engine.Step();
    }
}

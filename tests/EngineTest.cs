// Shared set-up: the engine stand-in is static, so tests run one at a time, each on a reset engine
// with its own temporary persistentDataPath and the invariant culture.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = dir;
        Engine.Reset();
    }

    // A tap as the splash takes it: the mouse button down for one frame.
    protected static void Tap()
    {
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Step();
        Input.SetKey(KeyCode.Mouse0, false);
    }

    // A start of the app: loads the layout, taps the splash and waits until the menu has faded in.
    protected static void EnterMenu()
    {
        Layout.Load();
        Engine.Run(1.6f);
        Tap();
        Engine.Run(2f);
    }

    public void Dispose()
    {
        Engine.Reset();
        // The game keeps these in statics that a fresh start of the app has at 0 (tap control, no server time).
        GameManager.donateIndex = 0;
        GameManager.jumpPowerUpCount = 0;
        SettingsController.UpdateControlMethod(true);
        TimeManager.hasServerTime = false;
        TimeManager.serverStartupTime = 0;
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }
}

// M1-M3: the game started from its layout, up to the main menu and into a run.
using Bingo.Talrorex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Loads the game's full layout for each test and drives start-up through the root state machine.
/// The tests follow the main menu from splash to menu, the loading view's fade, blink and
/// movie-line tweens, and the step from Play into the in-game machine. Helpers read the root
/// machine, a named canvas group's alpha and the audio sources under the audio manager.
/// </summary>
public class StartTests : EngineTest
{
    static GameStateMachineController Game => (GameStateMachineController)StateMachineController.root;
    static float Alpha(string name) => GameObject.Find(name).GetComponent<CanvasGroup>().alpha;
    static AudioSource[] Sources => MonoSingleton<AudioManager>.Instance.GetComponentsInChildren<AudioSource>();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from a freshly loaded layout.
    /// </summary>
    public StartTests() => Layout.Load();

    [Fact]
    public void StartEntersTheMainStatePlaysMenuMusicShowsTheSplashAndATapEntersTheMenu()
    {
        // After one step the menu machine must be current inside the root with its main state
        // active, and a single looping menu track must play.
        Engine.Step();
        Assert.IsType<MainStateController>(Assert.IsType<MainMenuStateMachineController>(StateMachineController.current).currentMonoState);
        Assert.Same(StateMachineController.current, Game.currentMonoState);
        var bgm = Assert.Single(Sources);
        Assert.True(bgm.isPlaying && bgm.loop);
        Assert.Equal("MenuBGM", bgm.clip.name);
        Assert.Equal(0f, Alpha("Splash"));
        // The first tap fades the splash in within 1.5 seconds, and the second fades it out, turns
        // on the ship's wind trail and moves the ship forward.
        Tap();
        Engine.Run(1.5f);
        Assert.Equal(1f, Alpha("Splash"));
        var ship = GameObject.Find("MenuShip").transform;
        Assert.False(ship.Find("Ship0/WindTrailParticle").gameObject.activeSelf);
        Tap();
        Engine.Run(1.1f);
        Assert.Equal(0f, Alpha("Splash"));
        Assert.True(ship.Find("Ship0/WindTrailParticle").gameObject.activeSelf);
        Assert.True(ship.localPosition.z > 100f);
    }

    [Fact]
    public void FadeBlinkAndMovieLinesRunThroughTheLoadingView()
    {
        Engine.Step();
        var overlay = GameObject.Find("LoadingOverlay").GetComponent<Image>();
        var top = GameObject.Find("Loading").transform.Find("MovieLineTop") as RectTransform;
        bool shown = false, hidden = false;
        // A one-second fade must call back between 0.9 and 1.1 seconds, with the movie line still
        // at rest.
        Game.Fade(1f, Color.white, 0.5f, () => shown = true);
        Engine.Run(0.9f);
        Assert.False(shown);
        Assert.Equal(Vector2.zero, top.anchoredPosition);
        Engine.Run(0.2f);
        Assert.True(shown);
        Assert.Equal(Color.white, overlay.color);
        Game.Fade(0f, Color.black, 0.5f, () => hidden = true);
        Engine.Run(1.6f);
        Assert.True(hidden);
        Assert.Equal(0f, overlay.color.a);
        // A second after fading out, the top movie line must have slid to y 1100.
        Engine.Run(1f);
        Assert.Equal(new Vector2(0, 1100), top.anchoredPosition);
        // The blink must reach full alpha after 0.1 seconds and clear half a second later.
        Game.Blink(0.1f, 0.5f);
        Engine.Run(0.1f);
        Assert.Equal(1f, overlay.color.a, 2);
        Engine.Run(0.5f);
        Assert.Equal(0f, overlay.color.a);
        Game.ShowMovieLine(0.5f);
        Engine.Run(0.5f);
        Assert.Equal(Vector2.zero, top.anchoredPosition);
    }

    [Fact]
    public void PlayFadesToWhiteAndPushesTheInGameMachine()
    {
        Engine.Step();
        var menu = GameObject.Find("MainMenuStateMachine");
        // Clicking Play fades towards white while the menu stays current, then pushes the in-game
        // machine, hides the menu and stops the menu music.
        GameObject.Find("Play").GetComponent<uButton>().OnPointerClick(new PointerEventData());
        Engine.Run(0.5f);
        Assert.Same(menu.GetComponent<MainMenuStateMachineController>(), Game.currentMonoState);
        Assert.True(GameObject.Find("LoadingOverlay").GetComponent<Image>().color.a > 0.5f);
        Engine.Run(0.6f);
        Assert.IsType<InGameStateMachineController>(Game.currentMonoState);
        Assert.Same(Game.currentMonoState, StateMachineController.current);
        Assert.False(menu.activeSelf);
        Engine.Run(0.6f);
        Assert.False(Assert.Single(Sources, s => s.clip.name == "MenuBGM").isPlaying);
    }
}

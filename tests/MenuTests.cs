/*
 * Checks menu timing by stepping the engine in frames of 0.1 s. Each camera animation must call
 * back exactly once and end in a named state, which is read by reflection from the private
 * currentState field. A panel change shrinks the old panel's button before the next panel appears.
 * New Game fades through the intro and back to stage select. StartMainMenu resets the engine,
 * loads scene 0 on a fresh folder, taps past the start screen and returns the MenuCanvas.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static void Run(float seconds)
    {
        // Runs about seconds / 0.1 frames of 0.1 s each; float rounding in t can add one frame.
        for (float t = 0f; t < seconds; t += 0.1f)
        {
            EngineHost.RunFrame(0.1f);
        }
    }

    static bool RunUntil(Func<bool> condition, float seconds)
    {
        // The condition is checked before each frame, and the loop stops as soon as it holds. The
        // final check is returned, so the caller's assertion shows whether it held within the
        // limit.
        for (float t = 0f; t < seconds && !condition(); t += 0.1f)
        {
            EngineHost.RunFrame(0.1f);
        }
        return condition();
    }

    static MenuCanvas StartMainMenu(out Commands commands)
    {
        EngineHost.Reset();
        string data = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid());
        Directory.CreateDirectory(data);
        Scenes.Register(data);
        EngineHost.LoadScene(0);
        // TextWriter.Null throws away the printed text; these tests inspect the objects directly
        // instead.
        commands = new Commands(TextWriter.Null);
        commands.Execute("wait 1");
        commands.Execute("tap StartScreenPanel");
        return UnityEngine.Object.FindObjectOfType<MenuCanvas>();
    }

    static string State(object camera)
    {
        // Reads the private currentState field through reflection and throws if that field is
        // missing.
        return camera.GetType().GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(camera).ToString();
    }

    static void CallsBackOnceAndEndsIn(Action<Action> start, object camera, string state)
    {
        int calls = 0;
        start(() => calls++);
        // No callback after 0.5 s and exactly one after 2.5 s means the animation finishes between
        // the two and does not call back twice.
        Run(0.5f);
        Assert.Equal(0, calls);
        Run(2f);
        Assert.Equal(1, calls);
        Assert.Equal(state, State(camera));
    }

    [Fact]
    public void EachCameraAnimationCallsBackOnceAndEndsInItsState()
    {
        EngineHost.Reset();
        // The menu is built from its prefab without loading a scene, so no commands are involved.
        GameObject menu = (GameObject)UnityEngine.Object.Instantiate(MenuPrefabs.BuildMenu());
        MenuCamera menuCamera = menu.GetComponentInChildren<MenuCamera>();
        LevelSelectCamera levelSelectCamera = menu.GetComponentInChildren<LevelSelectCamera>();
        // The menu camera gets its background through Init before any animation is started.
        menuCamera.Init(menu.GetComponentInChildren<MenuBackgroundScript>());

        CallsBackOnceAndEndsIn(f => menuCamera.StartZoomInAnimation(() => f()), menuCamera, "StateSelect");
        // Zooming in moves the camera to z = -5, and zooming out brings it back to -10.
        Assert.Equal(-5f, menuCamera.transform.position.z, 3);
        CallsBackOnceAndEndsIn(f => menuCamera.StartFadeOutAnimation(() => f()), menuCamera, "StateBlack");
        // A fade in returns to the view the camera had.
        CallsBackOnceAndEndsIn(f => menuCamera.StartFadeInAnimation(() => f()), menuCamera, "StateSelect");
        CallsBackOnceAndEndsIn(f => menuCamera.StartZoomOutAnimation(() => f()), menuCamera, "StateNormal");
        Assert.Equal(-10f, menuCamera.transform.position.z, 3);

        CallsBackOnceAndEndsIn(f => levelSelectCamera.StartChangeCameraAnimation(() => f()), levelSelectCamera, "StageCameraChanged");
        CallsBackOnceAndEndsIn(f => levelSelectCamera.StartBackCameraAnimation(() => f()), levelSelectCamera, "StateNormal");
    }

    [Fact]
    public void PanelChangeWaitsForTheHideThenShowsTheNextPanel()
    {
        MenuCanvas menu = StartMainMenu(out Commands commands);
        GameObject mainMenu = menu.panels[(int)MenuCanvas.MenuPanels.MainMenuPanel];
        GameObject newGame = menu.panels[(int)MenuCanvas.MenuPanels.NewGamePanel];
        Transform play = mainMenu.GetComponentInChildren<ButtonScript>().transform;

        // The click is called directly. One frame later the Play button is part-way through
        // shrinking (its scale is between 0.1 and 0.9), and the new panel is still hidden.
        menu.StartGameClicked();
        EngineHost.RunFrame(0.1f);
        Assert.InRange(play.localScale.x, 0.1f, 0.9f);
        Assert.False(newGame.activeSelf);
        Assert.True(RunUntil(() => newGame.activeSelf, 1f));
        // By the time the new panel is active, the old button has reached scale 0 and the main
        // menu panel is off.
        Assert.Equal(0f, play.localScale.x);
        Assert.False(mainMenu.activeSelf);

        EngineHost.RunFrame(0.1f);
        Transform button = newGame.GetComponentInChildren<ButtonScript>().transform;
        Assert.InRange(button.localScale.x, 0.1f, 0.9f);
        // The first button of the new panel grows back to full scale within half a second.
        Run(0.5f);
        Assert.Equal(1f, button.localScale.x);
    }

    [Fact]
    public void NewGameFadesToTheIntroAndBackToStageSelect()
    {
        MenuCanvas menu = StartMainMenu(out Commands commands);
        commands.Execute("tap Play");
        commands.Execute("tap NewGame");

        // The menu goes only once its camera has faded to black.
        string lastState = null;
        // Polls every frame until no MenuCamera is left, remembering its last state. The
        // conditional uses Unity's boolean test on the object, which turns false once the object
        // is destroyed.
        Assert.True(RunUntil(() =>
        {
            MenuCamera camera = UnityEngine.Object.FindObjectOfType<MenuCamera>();
            lastState = camera ? State(camera) : lastState;
            return !camera;
        }, 5f));
        Assert.Equal("StateBlack", lastState);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<IntroOrOutroScript>());

        // The intro ends by its own events, then the new menu fades in to stage select.
        GameObject stageSelect = menu.panels[(int)MenuCanvas.MenuPanels.StageSelect];
        // The intro gets up to 15 s to end by itself before the new menu's stage select must be
        // showing.
        Assert.True(RunUntil(() => stageSelect.activeSelf, 15f));
        Assert.Null(UnityEngine.Object.FindObjectOfType<IntroOrOutroScript>());
        MenuCamera menuCamera = UnityEngine.Object.FindObjectOfType<MenuCamera>();
        Assert.Equal("StateNormal", State(menuCamera));
        // Once the fade-in has finished, the camera should hold no callback.
        Assert.Null(menuCamera.GetAnimationFinishedDelegate());
    }

    [Fact]
    public void TheIntroFromMoviesReturnsToMovies_AfterAStagesFirstVisitLeftByStages()
    {
        StartMainMenu(out Commands commands);
        // The steps win level 1 of a new game, leave it through Stages, go back twice, then open
        // Extras, Movies and the Intro. The return values are not checked; only the panel shown at
        // the end is asserted.
        foreach (string line in new[] { "tap Play", "tap NewGame", "wait 10", "tap Stage1", "wait 3", "tap SkipTutorial", "wait 2",
            "tap SkipTutorial", "wait 2", "tap Play", "drag slot:arrow 0,2", "drag slot:arrow 0,0", "cell 0 0", "rotate right", "wait 2",
            "tap Stages", "wait 5", "tap Back", "wait 3", "tap Back", "tap Extras", "tap Movies", "tap Intro", "wait 10" })
        {
            commands.Execute(line);
        }
        MenuCanvas menu = UnityEngine.Object.FindObjectOfType<MenuCanvas>();
        Assert.True(menu.panels[(int)MenuCanvas.MenuPanels.MoviesPanel].activeSelf);
    }
}

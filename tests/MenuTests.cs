/*
 * Calls the menu scripts' button handlers directly and checks the results. These are which Canvas
 * or GameObject is shown, the click sound, Time.timeScale, the active scene and the
 * Application.quitting event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Looks up each menu canvas by name.
    /// </summary>
    private static Canvas Canvas(string name) => Play.Find<Canvas>(name);

    [Fact]
    public void PlayShowsTheInformationInPlaceOfTheStartCanvasWithAClickAndQuitQuits()
    {
        Play.Load("StartMenu");
        Assert.False(Canvas("InformationCanvas").enabled);
        Play.Find<StartMenu>().onPlayButtonPressed();
        Assert.True(Canvas("InformationCanvas").enabled);
        Assert.False(Canvas("InitialCanvas").enabled);
        Assert.True(Play.Find<AudioSource>("ClickSound").isPlaying);

        var quit = false;
        // The handler only records that quitting was signalled, so the test can assert on it.
        Application.quitting += () => quit = true;
        Play.Find<StartMenu>().onQuitButtonPressed();
        Assert.True(quit);
    }

    [Fact]
    public void LetsGoShowsTheLevelSelectInPlaceOfTheInformationWhoseButtonLoadsTheLevel()
    {
        Play.Load("StartMenu");
        Play.Find<StartMenu>().onPlayButtonPressed();
        Assert.False(Canvas("LevelSelectCanvas").enabled);
        Play.Find<Information>().onLetsGoPressed();
        Assert.True(Canvas("LevelSelectCanvas").enabled);
        Assert.False(Canvas("InformationCanvas").enabled);

        Play.Find<LevelSelect>().SelectLevel("Level2");
        // A scene load takes effect a frame later, so the name is checked after Play.Frames(1).
        Play.Frames(1);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapePausesAndResumesAndThePauseMenuLeadsToControlsAndTheStartMenu()
    {
        var albin = Play.Level1();
        var menu = Play.Find<PauseMenu>();
        Assert.False(menu.pauseMenu.activeSelf);
        Play.Key(KeyCode.Escape);
        // Pausing sets timeScale to 0, so 10 frames of Right leave Albin exactly where he was.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(menu.pauseCanvas.activeInHierarchy);
        var position = albin.transform.position;
        Play.Key(KeyCode.RightArrow, 10);
        Assert.Equal(position, albin.transform.position);

        // The controls canvas replaces the pause canvas, and GoBack brings the pause canvas back.
        menu.OpenControls();
        Assert.True(menu.controlsCanvas.activeSelf);
        Assert.False(menu.pauseCanvas.activeSelf);
        menu.GoBack();
        Assert.True(menu.pauseCanvas.activeSelf);
        Play.Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(menu.pauseMenu.activeSelf);

        var quit = false;
        Application.quitting += () => quit = true;
        menu.QuitGame();
        Assert.True(quit);
        // Pausing just before GoToMainMenu shows that going to the menu puts timeScale back to 1.
        menu.PauseGame();
        menu.GoToMainMenu();
        Play.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
    }
}

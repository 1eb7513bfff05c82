/*
 * Checks the game scripts end to end. Each test sends Program.Run the same lines a player would
 * type, then reads back objects, component fields and PlayerPrefs. The constructor clears saved
 * prefs and held input, loads the menu and runs one frame, so each test starts with the level list
 * and block totals that the menu saves. Level loads a scene, applies setup commands before its
 * first frame so that Start sees them, and then runs that frame. Game time and the keys set for
 * the next frame are not reset between tests. Coroutine waits are measured from the current time,
 * so a growing clock does not shift them.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing that the scripts do, then the rules it rests on, all driven through the
/// start's own commands on the scenes that it builds. They share the engine's static state, so they
/// run one at a time, each from empty prefs and the menu.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.saved.Clear();
        Input.axes.Clear();
        Input.mouse = false;
        // The one frame runs menuController.Start, which saves levelNames_0 to levelNames_30 and
        // the totals 20 and 40.
        Run("scene Menu", "frames 1");
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// The stub's Find gives null for an object that is missing or inactive, so Active means
    /// present and active.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);

    static bool Active(string name) => Find(name) != null;

    /// <summary>
    /// The gameController lives on the level's camera.
    /// </summary>
    static gameController Game => Find("MainCamera").GetComponent<gameController>();

    static LevelSettings Settings => Find("LevelSettings").GetComponent<LevelSettings>();

    static T Of<T>(string name) where T : Component => Find(name).GetComponent<T>();

    /// <summary>
    /// Setup commands run after the scene is built but before its first frame. Start therefore
    /// reads the fields and prefs they set, and a key given here is seen by that first frame.
    /// </summary>
    static void Level(string name, params string[] setup)
    {
        Run("scene " + name);
        Run(setup);
        Run("frames 1");
    }

    [Fact]
    public void ChoosingALanguageSavesItMovesTheChooserAndClosesTheMenu()
    {
        // Russian is index 3 in the menu's language list. The click calls the LanguageController
        // method named after it.
        Run("click Languages Russian", "frames 1");
        Assert.Equal(3, PlayerPrefs.GetInt("language"));
        // The chooser takes the slot's world position, x 300, even after being put under
        // ChooserLayer at y 50.
        Assert.Equal(Find("SlotRussian").transform.position, Find("Chooser").transform.position);
        Assert.Equal(Find("ChooserLayer").transform, Find("Chooser").transform.parent);
        Assert.Equal(3, Of<menuController>("MainCamera").language);
        Assert.Equal("Russian", Of<Image>("LangIcon").sprite.name);
        Assert.True(menuController.landStating);
        Assert.False(Active("LanguageMenu"));

        // A menu rebuilt with a saved language of 5 starts on China, index 5, with its menu open.
        Run("pref language 5", "scene Menu", "frames 1");
        Assert.Equal(Find("SlotChina").transform.position, Find("Chooser").transform.position);
        Assert.Equal("China", Of<Image>("LangIcon").sprite.name);
        Assert.True(Active("LanguageMenu"));
    }

    [Fact]
    public void OnlyTheChosenLanguagesSetIsShown_AndAValueOutsideHidesAll()
    {
        // 4 is Italy, so only TitleItaly stays active.
        Run("pref language 4", "frames 1");
        Assert.True(Active("TitleItaly"));
        Assert.False(Active("TitleEnglish"));

        // 7 is one past the last index, 6, so every title set is hidden.
        Run("pref language 7", "frames 1");
        Assert.Empty(Array.FindAll(new[] { "English", "France", "Spain", "Russian", "Italy", "China", "Japan" }, l => Active("Title" + l)));
    }

    [Fact]
    public void TheMenuSavesTheLevelListThatTheLevelReads()
    {
        Assert.Equal(20, PlayerPrefs.GetInt("starsToOpenBlock1"));
        Assert.Equal(40, PlayerPrefs.GetInt("starsToOpenBlock2"));
        // Level31 at index 30 shows that the whole list saved by the menu reached the level.
        Level("Level1");
        Assert.Equal("Level31", Game.levelNames[30]);
    }

    [Fact]
    public void StartReadsTheSavedStateAndSetsUpByGameType()
    {
        // With empty prefs the hand setting reads as 1, both cars tagged "car" are collected, and
        // a normal game starts with all 3 stars and no visible timer.
        Level("Level1", "pref oldStarsCollected:Level1 2");
        Assert.Equal(2, Game.oldStarsCollected);
        Assert.Equal(1, Game.leftHandSystem);
        Assert.Equal(2, Game.cars.Length);
        Assert.False(Active("MUSICMENU"));
        Assert.False(Of<Text>("Timer").enabled);
        Assert.Equal(3, Game.starsCollected);

        // A box game shows the timer and starts with no stars.
        Level("Level1", "set LevelSettings type boxGame");
        Assert.True(Of<Text>("Timer").enabled);
        Assert.Equal(0, Game.starsCollected);
    }

    [Fact]
    public void TogglesFlipTheirSavedSetting()
    {
        Level("Level1");
        // From an unset pref of 0 one click saves 1, shows musicOn and leaves the music at its
        // built volume of 0.8. A second click shows musicOff and silences the music.
        Run("click MusicToggle Click", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.Equal("musicOn", Of<Image>("MusicToggle").sprite.name);
        Assert.Equal(0.8f, Of<AudioSource>("MUSIC").volume);
        Run("click MusicToggle Click", "frames 1");
        Assert.Equal("musicOff", Of<Image>("MusicToggle").sprite.name);
        Assert.Equal(0f, Of<AudioSource>("MUSIC").volume);

        // Two clicks in one frame leave HandingLeft shown, and Restore on the camera brings
        // HandingRight back.
        Run("click HandToggle Click", "click HandToggle Click", "frames 1");
        Assert.True(Active("HandingLeft"));
        Assert.False(Active("HandingRight"));
        Run("click MainCamera Restore", "frames 1");
        Assert.True(Active("HandingRight"));
    }

    [Fact]
    public void TheHudFollowsTheGame()
    {
        // 50 fps is 1 / 0.02, the stub's frame length. With 1 star collected, Star2 is in state 1
        // (lost), EndStar1 in state 0 (earned) and EndStar2 has its Image turned off.
        Level("Level1", "set MainCamera paused true", "set MainCamera starsCollected 1");
        Assert.Equal("fps: 50", Of<Text>("FpsText").text);
        Assert.Equal("Cars: 0", Of<Text>("CarsText").text);
        Assert.True(Active("PauseDialog"));
        Assert.Equal(1, Of<starAnimator>("Star2").state);
        Assert.Equal(0, Of<starAnimator>("EndStar1").state);
        Assert.False(Of<Image>("EndStar2").enabled);

        // A negative count is brought back to 0 within a frame.
        Run("set MainCamera starsCollected -1", "frames 1");
        Assert.Equal(0, Game.starsCollected);
    }

    [Fact]
    public void ParkingACarCountsDownAndMovesTheCameraOn()
    {
        // Car1 moves 5 × 0.02 = 0.1 a frame toward its checkpoint at z 5. It parks once within 0.5
        // of it, about frame 46, inside the 50 frames of wait 1. The car-off and countdown sounds
        // are objects named after their clips.
        Level("Level1", "set LevelSettings type timeGame", "axis Vertical 1");
        Run("wait 1");
        Assert.False(Of<carController>("Car1").canUse);
        Assert.Equal(1, Game.parkedCars);
        Assert.Equal("3", Of<Text>("ChangeCarTimer").text);
        Assert.True(Active("carOff") && Active("count321"));
        float held = Settings.seconds;
        // Two seconds later the countdown reads 1 and the level clock has not moved.
        Run("wait 2");
        Assert.Equal("1", Of<Text>("ChangeCarTimer").text);
        Assert.Equal(held, Settings.seconds);
        // The hand-over to Car2 happens even while paused. The clock stays held until Resume and
        // then runs again within two frames.
        Run("click MainCamera Pause", "axis Vertical 0", "wait 1.02");
        Assert.Equal(Find("Car2").transform, Of<SmoothCamFollow>("MainCamera").target);
        Run("wait 1");
        Assert.Equal(held, Settings.seconds);
        Run("click MainCamera Resume", "axis Vertical 1", "frames 2");
        Assert.True(Settings.seconds < held);

        // Car2 parks the same way, but with no third car the camera stays on it.
        Run("wait 4.5");
        Assert.False(Of<carController>("Car2").canUse);
        Assert.Equal(Find("Car2").transform, Of<SmoothCamFollow>("MainCamera").target);
    }

    [Fact]
    public void WinningUnlocksTheNextEntryAndAddsTheStarsOnce()
    {
        // A LeftAlt release in the first frame counts as a win. Five frames later the level is
        // won, its next entry is unlocked and its 3 stars are added to an empty total.
        Level("Level3", "key LeftAlt");
        Run("frames 5");
        Assert.True(Active("Congratulations"));
        Assert.False(Of<carController>("Car1").canUse);
        Assert.Equal(1, PlayerPrefs.GetInt("openedLevels_3"));
        Assert.Equal(3, PlayerPrefs.GetInt("stars"));
        Assert.Equal(3, PlayerPrefs.GetInt("oldStarsCollected:Level3"));
    }

    [Fact]
    public void AReplayAddsOnlyItsImprovement()
    {
        // 10 stars plus the improvement from the saved 2 to this win's 3 gives 11.
        Level("Level1", "pref stars 10", "pref oldStarsCollected:Level1 2", "key LeftAlt");
        Assert.Equal(11, PlayerPrefs.GetInt("stars"));

        // The second win brings nothing beyond the saved 3, so the total stays 11.
        Level("Level1", "set MainCamera starsCollected 1", "key LeftAlt");
        Assert.Equal(11, PlayerPrefs.GetInt("stars"));
        Assert.Equal(3, PlayerPrefs.GetInt("oldStarsCollected:Level1"));
    }

    [Fact]
    public void LosingShowsTheLoseScreenAndLocksTheCars()
    {
        // After PlayerLose the held Vertical axis no longer moves Car1 over the next 25 frames,
        // and the lose screen is up.
        Level("Level1", "axis Vertical 1");
        Run("click MainCamera PlayerLose");
        float z = Find("Car1").transform.position.z;
        Run("wait 0.5");
        Assert.True(Active("LoseScreen"));
        Assert.Equal(z, Find("Car1").transform.position.z);
    }

    [Fact]
    public void TheTimerCountsDownAndWarnsInTheLastSeconds()
    {
        // One frame into a one-minute time game the clock reads 00:59.
        Level("Level1", "set LevelSettings type timeGame");
        Assert.Equal("00:59", Of<Text>("Timer").text);
        // 10.5 seconds less one more second leaves about 9.5. That is in the warning range: the
        // text turns red and the camera's timer sound is enabled.
        Run("set LevelSettings seconds 10.5", "wait 1");
        Assert.Equal(Game.timerEndsColor, Of<Text>("Timer").color);
        Assert.True(Of<AudioSource>("MainCamera").enabled);
    }

    [Fact]
    public void TimeOutLosesATimeGameAfter3Seconds_AndWinsAnAlternativeBoxGame()
    {
        // A one-second clock runs out within 55 frames. The time-out shows at once and the lose
        // screen only 3 seconds later.
        Level("Level1", "set LevelSettings type timeGame", "set LevelSettings minutes 0", "set LevelSettings seconds 1");
        Run("wait 1.1");
        Assert.True(Active("TimeOut") && Active("timeEnd"));
        Assert.False(Of<carController>("Car1").canUse);
        Assert.False(Active("LoseScreen"));
        Run("wait 3");
        Assert.True(Active("LoseScreen"));

        // A box game in the alternative variant is won when its clock runs out, with no time-out
        // or lose screen.
        Level("Level1", "set LevelSettings type boxGame", "set LevelSettings boxGameAlternativeVariant true", "set LevelSettings minutes 0", "set LevelSettings seconds 1");
        Run("wait 4.1");
        Assert.True(Active("Congratulations"));
        Assert.False(Active("TimeOut") || Active("LoseScreen"));
    }

    [Fact]
    public void FreezeHoldsTheClockForItsLength()
    {
        // One flash of one second, with 2 charges saved.
        Level("Level1", "set LevelSettings type timeGame", "set MainCamera flashTimeCount 1", "pref flash 2");
        // The use takes one charge, leaving 1, shows the freeze, locks the button, tints the timer
        // and holds the clock for 0.8 s.
        Run("click MainCamera UseFlash", "frames 1");
        float held = Settings.seconds;
        Assert.Equal(1, PlayerPrefs.GetInt("flash"));
        Assert.True(Active("FreezeImage"));
        Assert.False(Of<Button>("FlashButton").interactable);
        Assert.True(Of<UIeffect>("Timer").enabled);
        Run("wait 0.8");
        Assert.Equal(held, Settings.seconds);

        // By 1.3 s the freeze has ended, everything is undone, and flashTimeCount is unchanged at
        // 1.
        Run("wait 0.5");
        Assert.True(Settings.seconds < held);
        Assert.False(Active("FreezeImage"));
        Assert.True(Of<Button>("FlashButton").interactable);
        Assert.False(Of<UIeffect>("Timer").enabled);
        Assert.Equal(1f, Game.flashTimeCount);
    }

    [Fact]
    public void WithNoChargesFreezeDoesNothing()
    {
        // With no "flash" pref, GetInt gives 0 charges, so UseFlash leaves the clock running.
        Level("Level1", "set LevelSettings type timeGame");
        float before = Settings.seconds;
        Run("click MainCamera UseFlash", "frames 1");
        Assert.False(Active("FreezeImage"));
        Assert.False(Of<UIeffect>("Timer").enabled);
        Assert.True(Settings.seconds < before);
    }

    [Fact]
    public void PauseAndResume_AfterAWinLoadsTheNextLevelWithAnAd()
    {
        Level("Level1", "set LevelSettings type timeGame");
        // Pause sets the camera's cullingMask to 0, swaps game music for menu music and holds the
        // clock across 5 more frames.
        Run("click MainCamera Pause", "frames 1");
        float held = Settings.seconds;
        Assert.Equal(0, Of<Camera>("MainCamera").cullingMask);
        Assert.True(Active("MUSICMENU") && Active("PauseDialog"));
        Assert.False(Active("MUSIC"));
        Run("frames 5");
        Assert.Equal(held, Settings.seconds);

        // Resume puts back the mask of all layers, ~0, and the game music.
        Run("click MainCamera Resume", "frames 1");
        Assert.Equal(~0, Of<Camera>("MainCamera").cullingMask);
        Assert.True(Active("MUSIC"));
        Assert.False(Active("MUSICMENU") || Active("PauseDialog"));
        Assert.True(Settings.seconds < held);

        // The stub ad prints to the console, so output is captured to see that it was asked for.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // After a win in Level1, Resume shows the ad and loads Level2.
        Run("key LeftAlt", "frames 1", "click MainCamera Resume", "frames 1");
        Console.SetOut(console);
        Assert.Contains("reward ad", output.ToString());
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("Level11", 16, "Level11")]
    [InlineData("Level11", 17, "Level12")]
    [InlineData("Level21", 36, "Level21")]
    [InlineData("Level21", 37, "Level22")]
    public void ResumeAtABlockBoundaryNeedsItsStars(string level, int stars, string next)
    {
        // The win adds 3 stars first. 16 + 3 = 19 stays below the menu's 20 for the second block,
        // so Level11 stays and ClosedLevels opens, while 17 + 3 = 20 opens Level12. 36 and 37 do
        // the same against 40 at Level21.
        Level(level, "pref stars " + stars, "key LeftAlt");
        Run("click MainCamera Resume", "frames 2");
        Assert.Equal(next, SceneManager.GetActiveScene().name);
        Assert.Equal(next == level, Active("ClosedLevels"));
    }

    [Fact]
    public void WindowsOpenOneAtATime()
    {
        Level("Level1");
        // Each open shows only its own window, in the menuWindows order the scene built.
        string[] opens = { "OpenOptions", "OpenOptionsHanding", "OpenLevelSelect", "ClosedLevels" };
        for (int i = 0; i < opens.Length; i++)
        {
            Run("click MainCamera " + opens[i], "frames 1");
            Assert.Equal(new[] { Game.menuWindows[i] }, Array.FindAll(Game.menuWindows, w => w.activeSelf));
        }
        Run("click MainCamera OpenLevelSelect", "frames 1");
        // Reopening LevelSelect leaves its x between 0 and 1999.
        Assert.InRange(Find("LevelSelect").transform.localPosition.x, 0f, 1999f);

        Run("click MainCamera CloseAllSubmenu", "frames 1");
        Assert.DoesNotContain(Game.menuWindows, w => w.activeSelf);
        // After a win, CloseAllSubmenu goes back to the menu scene.
        Run("key LeftAlt", "frames 1", "click MainCamera CloseAllSubmenu", "frames 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(19, 0)]
    [InlineData(20, 1)]
    [InlineData(40, 2)]
    public void NextLevelsPagesAsFarAsTheStarsAllow(int stars, int lastPage)
    {
        // Three NextLevels clicks stop at the last page the stars allow. 19 is below the first
        // total of 20 and stays on page 0, 20 reaches page 1, and 40 reaches page 2. Three
        // PreviousLevels clicks always come back to 0.
        Level("Level1", "pref stars " + stars);
        Run("click MainCamera NextLevels", "click MainCamera NextLevels", "click MainCamera NextLevels", "frames 1");
        Assert.Equal(lastPage, Game.levelsBarNumber);
        Run("click MainCamera PreviousLevels", "click MainCamera PreviousLevels", "click MainCamera PreviousLevels");
        Assert.Equal(0, Game.levelsBarNumber);
    }

    [Fact]
    public void DraggingPicksThePageAndTheContentSettles()
    {
        // With the button held, the content's x picks the page: 0 gives page 1 and -700 page 2.
        Level("Level1", "mouse 1", "move ScrollContent 0 0");
        Assert.Equal(1, Game.levelsBarNumber);
        Run("move ScrollContent -700 0", "frames 1");
        Assert.Equal(2, Game.levelsBarNumber);
        // Released, the content settles within 150 frames to -1280, compared in whole units.
        Run("mouse 0", "wait 3");
        Assert.Equal(-1280f, Find("ScrollContent").transform.localPosition.x, 0);
        Assert.Equal(Find("Dot3").transform.position, Find("Dot0").transform.position);
    }

    [Fact]
    public void SceneChanges()
    {
        // Restart rebuilds Level4, so the parked count goes back to 0. LoadLevel then opens the
        // level named in levelToOpen.
        Level("Level4", "set MainCamera parkedCars 1");
        Run("click MainCamera Restart", "frames 1");
        Assert.Equal("Level4", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Game.parkedCars);
        Run("set MainCamera levelToOpen Level7", "click MainCamera LoadLevel", "frames 1");
        Assert.Equal("Level7", SceneManager.GetActiveScene().name);
        Run("click MainCamera ToMainMenu", "frames 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RightAltAddsAStar()
    {
        // A RightAlt release in the first frame adds one star: 4 becomes 5.
        Level("Level1", "pref stars 4", "key RightAlt");
        Assert.Equal(5, PlayerPrefs.GetInt("stars"));
    }

    [Fact]
    public void QuittingSetsOpenLogo()
    {
        Level("Level1");
        // openLogo is static and outlives scenes and tests, so it is cleared first.
        menuController.openLogo = 0;
        Engine.Quit();
        Assert.Equal(1, menuController.openLogo);
    }
}

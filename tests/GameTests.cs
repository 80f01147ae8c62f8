/*
 * Drives the scene through Program.Run's typed commands with xUnit and checks screens, saved
 * progress, enemy motion, sounds and logged ad and analytics calls. The constructor resets the
 * engine and PlayerPrefs, captures console output, builds the scene and steps one frame, so each
 * test begins after Awake and Start. Engine, Time, Input, PlayerPrefs and Program keep static
 * state, so tests that rebuild call Engine.Reset, BuildScene and Frame themselves, in that order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Screens = ScreenManager.Screens;

public class GameTests {
    readonly StringWriter Output = new StringWriter();

    public GameTests() {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Console is global, so the writer is swapped in before BuildScene and the first frame to
        // catch their start-up logs, such as LoadBanner.
        Console.SetOut(Output);
        Program.BuildScene();
        Engine.Frame();
    }

    /// <summary>
    /// Each line goes through Program.Run and so costs at least one frame.
    /// </summary>
    static void Run(params string[] lines) {
        foreach(string line in lines)
            Program.Run(line);
    }

    static string[] Shown() => ScreenManager.Instance.ScreenObjects.Where(screen => screen.activeSelf).Select(screen => screen.name).ToArray();

    [Fact]
    public void SessionRunsTypedCommandsAndSaysWhatItCantRead() {
        // Drops the constructor's scene so Main builds its own. Main's first frame is 1, the bad
        // screen name is caught without a frame, and key Escape makes frame 2, where Backscreen
        // opens over MainMenu and time stops.
        Engine.Reset();
        Console.SetIn(new StringReader("screen Nowhere\nkey Escape\n"));
        Program.Main();
        Assert.Contains("Can't read \"screen Nowhere\"", Output.ToString());
        Assert.Contains("frame 2 | screen MainMenu | overlays Backscreen | timeScale 0", Output.ToString());
    }

    [Fact]
    public void StartOpensMainMenuAlone() {
        Assert.Equal(new[] { "MainMenu" }, Shown());
        Assert.Contains("AdMob: LoadBanner", Output.ToString());
        Assert.Contains("Analytics: screen Main Menu", Output.ToString());
    }

    [Fact]
    public void MenuScreenIsShownAloneAndLoggedUnderItsMode() {
        // CurrentMode is Beach when LevelSelection opens, so the logged screen name carries the
        // mode prefix.
        Run("level Beach 1", "screen LevelSelection");
        Assert.Equal(new[] { "LevelSelection" }, Shown());
        Assert.Contains("Analytics: screen BeachMode - Level Selection", Output.ToString());
    }

    [Fact]
    public void EscapeTogglesBackscreenWhichStaysOpenThroughScreenChanges() {
        Run("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("AdMob: HideBanner True", Output.ToString());
        // Three frames after a screen change confirm that the Backscreen overlay stays while the
        // base screen is swapped.
        Run("screen ModeSelection", "frames 3");
        Assert.Equal(new[] { "Backscreen", "ModeSelection" }, Shown());
        Run("key Escape");
        Assert.Equal(new[] { "ModeSelection" }, Shown());
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("IAS: ResetBackscreenBanners", Output.ToString());
        Assert.Contains("AdMob: ShowBanner", Output.ToString());
    }

    [Fact]
    public void OptionsOverlayStopsAndRestartsTime() {
        Run("overlay Options");
        Assert.Equal(0, Time.timeScale);
        Run("overlay Options");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LoadingWaitsForTheMapThenOpensIngameOrTheBossBrief() {
        // BuildScene leaves every mode map inactive, so Loading is still the screen after 30
        // frames.
        Run("screen Loading", "frames 30");
        Assert.Equal(Screens.Loading, ScreenManager.Instance.CurrentScreen);
        // A nonzero score shows that entering the level resets it.
        PlayerManager.Instance.CurLevelScore = 7;
        // Activating the Soldier map lets loading finish; the ad stub never has an interstitial
        // ready, so the failure event is logged.
        Run("level Soldier 1", "frames 30");
        Assert.Contains("Analytics: event Initial interstitial, Failed to display", Output.ToString());
        Assert.Equal(Screens.Ingame, ScreenManager.Instance.CurrentScreen);
        Assert.True(PlayerManager.Instance.Player.activeSelf);
        Assert.Equal(0, PlayerManager.Instance.CurLevelScore);
        // Typed level 3 is index 2, the boss level, so loading ends on Pregame with the cutscene
        // camera shown.
        Run("level Soldier 3", "screen Loading", "frames 30");
        Assert.Equal(Screens.Pregame, ScreenManager.Instance.CurrentScreen);
        Assert.True(GameCameraManager.Instance.CutsceneCamera.activeSelf);
    }

    [Fact]
    public void LevelCompleteUnlocksTheNextLevelAndAsksRateOnce() {
        Run("level Soldier 1", "screen Ingame", "screen LevelComplete");
        Assert.False(PlayerManager.Instance.Player.activeSelf);
        // Completing Soldier level 1 a second time leaves LevelsUnlocked at 1; completing Beach
        // level 1 saves 1 under BeachLevelsUnlocked.
        Run("screen LevelComplete", "level Beach 1", "screen LevelComplete");
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("BeachLevelsUnlocked"));
        Assert.DoesNotContain("AskRate", Shown());
        // Completing Beach level 5 brings up AskRate; after "overlay AskRate" and another
        // completion it is no longer shown.
        Run("level Beach 5", "screen LevelComplete");
        Assert.Contains("AskRate", Shown());
        Run("overlay AskRate", "screen LevelComplete");
        Assert.DoesNotContain("AskRate", Shown());
        // Engine.Reset leaves PlayerPrefs alone, so the rebuilt manager reads back 1 level, 3
        // beach levels and the rate flag in Awake, as in a new session.
        Engine.Reset();
        Program.BuildScene();
        Engine.Frame();
        Assert.Equal(1, GamemodeManager.Instance.TotalLevelsUnlocked);
        Assert.Equal(3, GamemodeManager.Instance.TotalBeachLevelsUnlocked);
        Assert.True(GamemodeManager.Instance.HasBeenAskedRate);
    }

    [Fact]
    public void LevelFailedSendsThePlayerOutAndWantsAnInterstitialAgain() {
        // Zombie level 1 loads on its active map, failing it takes the player out, and the next
        // loading logs the level-entry interstitial event.
        Run("level Zombie 1", "screen Loading", "frames 30", "screen LevelFailed");
        Assert.False(PlayerManager.Instance.Player.activeSelf);
        Run("screen Loading", "frames 30");
        Assert.Contains("Analytics: event Level entry interstitial", Output.ToString());
    }

    [Fact]
    public void ZombieModeEndKeepsTheBestScore() {
        // The later, lower round must not replace 50, either in the manager or in PlayerPrefs.
        Run("screen Ingame", "score 50", "screen ZombieModeEnd", "screen Ingame", "score 20", "screen ZombieModeEnd");
        Assert.Equal(50, GamemodeManager.Instance.ZombieHighscore);
        Assert.Equal(50, PlayerPrefs.GetInt("ZombieHighscore"));
    }

    [Fact]
    public void EnemiesFollowTheGroundOnTheirFramesUntilDead() {
        // Enemy 0 stands over the deck at x 0 and enemy 1 over the ground at x 20, both starting
        // at y 5.
        RotateToGroundNormal deck = Program.Enemies[0], ground = Program.Enemies[1];
        // After three frames the deck enemy is still at 5, while the ground enemy is at 4.55 and
        // reports Other; one more frame brings the deck enemy to 4.75 over ShipBody.
        Run("frames 3");
        Assert.Equal(5, deck.transform.position.y);
        Assert.Equal(4.55f, ground.transform.position.y, 3);
        Assert.Equal(RotateToGroundNormal.TagsUnderAI.Other, ground.CurTagUnderAI);
        Run("frames 1");
        Assert.Equal(4.75f, deck.transform.position.y, 3);
        Assert.Equal(RotateToGroundNormal.TagsUnderAI.ShipBody, deck.CurTagUnderAI);
        // Killing enemy 0 keeps it at 4.75 through 20 frames, while the live ground enemy drops
        // below 4.
        Run("kill 0", "frames 20");
        Assert.Equal(4.75f, deck.transform.position.y, 3);
        Assert.True(ground.transform.position.y < 4);
    }

    [Fact]
    public void BulletTimeToggleSetsTheOption() {
        Run("toggle on");
        Assert.True(GameCameraManager.Instance.BulletTimeOnHeadshot);
        Run("toggle off");
        Assert.False(GameCameraManager.Instance.BulletTimeOnHeadshot);
    }

    [Fact]
    public void ZombieGetsOneOfItsMaterials() {
        Assert.Contains(Program.Zombie.SelfZombieRenderer.material, Program.Zombie.ZombieMaterials);
        Engine.Reset();
        Program.BuildScene();
        // Emptying the list after BuildScene but before the first frame means the zombie's
        // behaviour finds no materials, so the base material stays and a warning is printed.
        Program.Zombie.ZombieMaterials.Clear();
        Engine.Frame();
        Assert.Equal("ZombieBase", Program.Zombie.SelfZombieRenderer.material.name);
        Assert.Contains("No zombie materials have been set!", Output.ToString());
    }

    [Fact]
    public void PlaySFXSetsClipAndPitchAndPlays() {
        Run("sfx Beep 1.5");
        Assert.Equal("Beep", SetSFX.Instance.SelfSource.clip.name);
        Assert.Equal(1.5f, SetSFX.Instance.SelfSource.pitch);
        Assert.Contains("AudioSource: play Beep at pitch 1.5", Output.ToString());
    }

    [Fact]
    public void SkyTurnsFromItsFirstRotationWhileTimeRuns() {
        // No first frame has run here, so the rotation is set before Awake and Start, which run
        // inside the 50 frames that turn the sky from 90 to 90.3.
        Engine.Reset();
        Program.BuildScene();
        Program.Sky.transform.localEulerAngles = new Vector3(0, 90, 0);
        Run("frames 50");
        Assert.Equal(90.3f, Program.Sky.transform.localEulerAngles.y, 3);
        // The Options overlay stops time, so ten more frames leave the angle at 90.3.
        Run("overlay Options", "frames 10");
        Assert.Equal(90.3f, Program.Sky.transform.localEulerAngles.y, 3);
    }
}

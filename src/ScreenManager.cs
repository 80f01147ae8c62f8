/*
 * Shows one UI screen GameObject at a time, using each Screens value's int as its index into
 * ScreenObjects, and runs side effects per screen: banner and interstitial calls, level-unlock and
 * highscore saves, time-scale pausing and analytics. SetScreen swaps the main screen but leaves
 * overlays opened through SetOverlay alone, as both share the IsOverlayActive flags. Entering
 * Loading starts a coroutine chain that waits for the mode's map, may wait for an interstitial,
 * then calls SetScreen again with Pregame or Ingame. Awake sets Instance and must run before
 * either setter because it sizes IsOverlayActive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour {
    public enum Screens {
        MainMenu,
        LevelSelection,
        Ingame,
        Loading,
        Options,
        LevelComplete,
        LevelFailed,
        Backscreen,
        ZombieModeEnd,
        AskRate,
        ModeSelection,
        Pregame
    }

    public Screens CurrentScreen { get; private set; }


    public static ScreenManager Instance;

    /// <summary>
    /// Becomes true once WaitForInterstitial sees the ad finish loading or become ready; while
    /// false, every Loading entry goes through that wait.
    /// </summary>
    public bool HasPoppedIntOnFirstLevelEntry { get; private set; }


    #region Screen GameObject References

    /// <summary>
    /// Indexed by the int value of Screens, so entries must follow the enum order: MainMenu at 0,
    /// LevelSelection at 1, and so on; an entry past the enum's range is only ever deactivated.
    /// </summary>
    public List<GameObject> ScreenObjects = new List<GameObject>();
    /// <summary>
    /// Parallel to ScreenObjects; true marks an open overlay that SetScreen must not switch off.
    /// </summary>
    private List<bool> IsOverlayActive = new List<bool>();

    #endregion

    #region Ad related

    /// <summary>
    /// Set by the level-end screens and cleared only when WaitForInterstitial sees the ad finish
    /// loading; WaitForMapLoad reads it to decide whether to wait for an interstitial.
    /// </summary>
    public bool IsInterstitialWanted { get; private set; }

    #endregion



    #region Unity Life-cycle

    private void Awake() {
        Instance = this;

        // One false flag per screen object; the list is never resized, so ScreenObjects must be
        // filled before Awake.
        for (int i = 0; i < ScreenObjects.Count; i++)
            IsOverlayActive.Add(false);
    }

    private void Start() {
        SetScreen(Screens.MainMenu);
    }

    private void Update () {
        // Escape toggles the Backscreen overlay, which also pauses or resumes time.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            SetOverlay(Screens.Backscreen, true);
        }
	}

    #endregion


    /// <summary>
    /// With ToggleState true the overlay flips its current active state and SetState is ignored;
    /// otherwise it takes SetState. If no entry matches, IsOverlayNowActive stays false, so
    /// Backscreen and Options are handled below as closed.
    /// </summary>
    public void SetOverlay(Screens RequestedOverlay, bool ToggleState = false, bool SetState = true) {
        bool IsOverlayNowActive = false;

        for(int i = 0; i < ScreenObjects.Count; i++) {
            if(System.Enum.IsDefined(typeof(Screens), i)) {
                if(RequestedOverlay == (Screens)i) {
                    IsOverlayNowActive = ToggleState ? !ScreenObjects[i].activeSelf : SetState;
                    ScreenObjects[i].SetActive(IsOverlayNowActive);
                    IsOverlayActive[i] = IsOverlayNowActive;
                    break;
                }
            }
        }

        // Opening Backscreen or Options sets timeScale to 0 and closing either sets it to 1, even
        // if the other is still open.
        switch(RequestedOverlay) {
            case Screens.Backscreen:
                if(!IsOverlayNowActive)
                    IAS_Manager.Instance.ResetBackscreenBanners();

                Time.timeScale = IsOverlayNowActive ? 0 : 1;

                if(IsOverlayNowActive)
                    AdMob_Manager.Instance.HideBanner(true);
                else
                    AdMob_Manager.Instance.ShowBanner();
                break;
            case Screens.Options:
                Time.timeScale = IsOverlayNowActive ? 0 : 1;
                break;
        }

        if(IsOverlayNowActive)
            LogScreenOpen(RequestedOverlay);
    }

    /// <summary>
    /// Activates only the object whose index equals RequestedScreen and deactivates the rest,
    /// skipping flagged overlays so an open one such as AskRate survives the switch. CurrentScreen
    /// is set before the side effects, some of which start coroutines that call SetScreen again
    /// later.
    /// </summary>
    public void SetScreen(Screens RequestedScreen) {
        for(int i = 0; i < ScreenObjects.Count; i++) {
            if(IsOverlayActive[i])
                continue;

            if(System.Enum.IsDefined(typeof(Screens), i) && RequestedScreen == (Screens)i)
                ScreenObjects[i].SetActive(true);
            else
                ScreenObjects[i].SetActive(false);
        }

        CurrentScreen = RequestedScreen;

        switch(RequestedScreen) {
            case Screens.LevelComplete:
                PlayerManager.Instance.PlayerExitLevel();
                IsInterstitialWanted = true;

                AdMob_Manager.Instance.LoadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, true);

                // CurrentLevel is zero-based, so the prompt first appears on completing
                // CurrentLevel 4; the flag is also persisted so later sessions skip it.
                if(!GamemodeManager.Instance.HasBeenAskedRate && ((GamemodeManager.Instance.CurrentLevel + 1) >= 5)) {
                    // Opened as an overlay after the screen loop, so it stays on top of
                    // LevelComplete and later SetScreen calls leave it shown.
                    SetOverlay(Screens.AskRate, false, true);
                    GamemodeManager.Instance.HasBeenAskedRate = true;
                    PlayerPrefs.SetInt("HasBeenAskedRate", 1);
                }

                // Unlocks at most one level per completion: finishing CurrentLevel 2 with 2
                // unlocked gives 3 > 2, so the count becomes 3 and is saved; replaying an earlier
                // level changes nothing. Zombie mode has no unlock count here.
                switch(GamemodeManager.Instance.CurrentMode) {
                    case GamemodeManager.Modes.Soldier:
                        if((GamemodeManager.Instance.CurrentLevel + 1) > GamemodeManager.Instance.TotalLevelsUnlocked) {
                            GamemodeManager.Instance.TotalLevelsUnlocked++;
                            PlayerPrefs.SetInt("LevelsUnlocked", GamemodeManager.Instance.TotalLevelsUnlocked);
                        }
                        break;
                    case GamemodeManager.Modes.Beach:
                        if((GamemodeManager.Instance.CurrentLevel + 1) > GamemodeManager.Instance.TotalBeachLevelsUnlocked) {
                            GamemodeManager.Instance.TotalBeachLevelsUnlocked++;
                            PlayerPrefs.SetInt("BeachLevelsUnlocked", GamemodeManager.Instance.TotalBeachLevelsUnlocked);
                        }
                        break;
                }
                break;
            case Screens.LevelFailed:
                PlayerManager.Instance.PlayerExitLevel();
                IsInterstitialWanted = true;

                AdMob_Manager.Instance.LoadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, true);
                break;
            case Screens.MainMenu:
                AdMob_Manager.Instance.LoadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, true);
                break;
            case Screens.ModeSelection:
                AdMob_Manager.Instance.LoadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, true);
                break;
            case Screens.LevelSelection:
                AdMob_Manager.Instance.LoadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, true);
                break;
            case Screens.ZombieModeEnd:
                PlayerManager.Instance.PlayerExitLevel();
                IsInterstitialWanted = true;

                AdMob_Manager.Instance.LoadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, true);

                // Only a strictly higher score replaces and persists the highscore.
                if(PlayerManager.Instance.CurLevelScore > GamemodeManager.Instance.ZombieHighscore) {
                    GamemodeManager.Instance.ZombieHighscore = PlayerManager.Instance.CurLevelScore;
                    PlayerPrefs.SetInt("ZombieHighscore", PlayerManager.Instance.CurLevelScore);
                }
                break;
            case Screens.Loading:
                // Runs before WaitForMapLoad starts, which later reads IsBossLevel to choose
                // Pregame or Ingame.
                GamemodeManager.Instance.UpdateBossLevelState();

                AdMob_Manager.Instance.HideBanner();

                StartCoroutine(WaitForMapLoad());
                break;
            case Screens.Ingame:
                AdMob_Manager.Instance.CancelInterstitial();
                AdMob_Manager.Instance.HideBanner();

                PlayerManager.Instance.PlayerEnterLevel();
                break;
            case Screens.Pregame:
                GameCameraManager.Instance.SetCutsceneCamera();
                break;
            // Reached by Options, Backscreen and AskRate when passed as main screens.
            default:
                AdMob_Manager.Instance.CancelInterstitial();

                AdMob_Manager.Instance.HideBanner();
                break;
        }

        LogScreenOpen(RequestedScreen);
    }

    /// <summary>
    /// Polls once per frame until the current mode's map is active, then hands off to
    /// WaitForInterstitial, which ends with its own SetScreen call, or goes straight to Pregame for
    /// boss levels and Ingame otherwise. The first entry always takes the interstitial path, since
    /// HasPoppedIntOnFirstLevelEntry starts false.
    /// </summary>
    private IEnumerator WaitForMapLoad() {
        while(!GamemodeManager.Instance.IsCurModeMapActive())  //Wait until current map is active
            yield return null;

        if(IsInterstitialWanted || !HasPoppedIntOnFirstLevelEntry)  //If this is the first level, mission, popup an interstitial if the player has just started a level.
            StartCoroutine(WaitForInterstitial());
        else if(GamemodeManager.Instance.IsBossLevel)
            SetScreen(Screens.Pregame);
        else
            SetScreen(Screens.Ingame);
    }

    /// <summary>
    /// Forcing IsInterstitialWanted on the first entry is what lets the wait loop below run at all.
    /// </summary>
    private IEnumerator WaitForInterstitial() {
        if(!HasPoppedIntOnFirstLevelEntry)
            IsInterstitialWanted = true;

        AdMob_Manager.Instance.LoadInterstitial(true);

        // Captured before the loop changes it, to pick the event name: Initial interstitial on the
        // first entry, Level entry interstitial afterwards.
        bool InitialIntState = HasPoppedIntOnFirstLevelEntry;

        float TotalWaitTime = 0;

        // Exits when the ad is no longer loading or is ready, or after 3 seconds of scaled
        // Time.deltaTime (about 180 frames at 60 fps); only the first case sets
        // HasPoppedIntOnFirstLevelEntry and clears IsInterstitialWanted.
        while(TotalWaitTime < 3f && IsInterstitialWanted) {
            if(!AdMob_Manager.Instance.IntIsLoading || AdMob_Manager.Instance.IntIsReady) {
                HasPoppedIntOnFirstLevelEntry = true;
                IsInterstitialWanted = false;
            }

            TotalWaitTime += Time.deltaTime;

            yield return null;
        }

        // Still true only when the loop timed out, so a time-out logs Successfully displayed and
        // the loaded-or-ready case logs Failed to display. After a time-out the flag stays set, so
        // the next Loading entry waits again.
        if(IsInterstitialWanted) {
            if(!InitialIntState)
                GoogleAnalytics.Instance.LogEvent("Initial interstitial", "Sucessfully displayed");
            else
                GoogleAnalytics.Instance.LogEvent("Level entry interstitial", "Successfully displayed");
        } else {
            if(!InitialIntState)
                GoogleAnalytics.Instance.LogEvent("Initial interstitial", "Failed to display");
            else
                GoogleAnalytics.Instance.LogEvent("Level entry interstitial", "Failed to display");
        }
        

        yield return new WaitForSeconds(0.3f); //Add a little delay in case the interstitial does show up.

        // Cancelled before the screen switch, as also happens when Ingame is entered.
        AdMob_Manager.Instance.CancelInterstitial();

        yield return new WaitForEndOfFrame();  //Wait a frame so all objects can properly iniate.

        if(GamemodeManager.Instance.IsBossLevel)
            SetScreen(Screens.Pregame);
        else
            SetScreen(Screens.Ingame);
    }

    /// <summary>
    /// Maps a screen to its analytics name with levels shown one-based: CurrentLevel 0 in Soldier
    /// mode logs SoldierMode - Level 1. Ingame and level-end screens log nothing for a mode other
    /// than Soldier, Zombie or Beach; AskRate, the only Screens value without a case, logs Unknown
    /// screen!.
    /// </summary>
    private void LogScreenOpen(Screens OpenedScreen) {
        switch(OpenedScreen) {
            case Screens.Backscreen: GoogleAnalytics.Instance.LogScreen("Backscreen"); break;
            case Screens.Ingame:
                switch(GamemodeManager.Instance.CurrentMode) {
                    case GamemodeManager.Modes.Soldier:
                        GoogleAnalytics.Instance.LogScreen("SoldierMode - Level " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                    case GamemodeManager.Modes.Zombie:
                        GoogleAnalytics.Instance.LogScreen("ZombieMode - Level " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                    case GamemodeManager.Modes.Beach:
                        GoogleAnalytics.Instance.LogScreen("BeachMode - Level " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                }
                break;
            case Screens.LevelComplete:
                switch(GamemodeManager.Instance.CurrentMode) {
                    case GamemodeManager.Modes.Soldier:
                        GoogleAnalytics.Instance.LogScreen("SoldierMode - Level complete " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                    case GamemodeManager.Modes.Zombie:
                        GoogleAnalytics.Instance.LogScreen("ZombieMode - Level complete " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                    case GamemodeManager.Modes.Beach:
                        GoogleAnalytics.Instance.LogScreen("BeachMode - Level complete " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                }
                break;
            case Screens.LevelFailed:
                switch(GamemodeManager.Instance.CurrentMode) {
                    case GamemodeManager.Modes.Soldier:
                        GoogleAnalytics.Instance.LogScreen("SoldierMode - Level failed " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                    case GamemodeManager.Modes.Zombie:
                        GoogleAnalytics.Instance.LogScreen("ZombieMode - Level failed " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                    case GamemodeManager.Modes.Beach:
                        GoogleAnalytics.Instance.LogScreen("BeachMode - Level failed " + (GamemodeManager.Instance.CurrentLevel + 1));
                        break;
                }
                break;
            case Screens.LevelSelection:
                switch(GamemodeManager.Instance.CurrentMode) {
                    case GamemodeManager.Modes.Soldier:
                        GoogleAnalytics.Instance.LogScreen("SoldierMode - Level Selection");
                        break;
                    case GamemodeManager.Modes.Zombie:
                        GoogleAnalytics.Instance.LogScreen("ZombieMode - Level Selection");
                        break;
                    case GamemodeManager.Modes.Beach:
                        GoogleAnalytics.Instance.LogScreen("BeachMode - Level Selection");
                        break;
                }
                break;
            case Screens.ModeSelection: GoogleAnalytics.Instance.LogScreen("Mode Selection"); break;
            case Screens.MainMenu: GoogleAnalytics.Instance.LogScreen("Main Menu"); break;
            case Screens.Options: GoogleAnalytics.Instance.LogScreen("Options"); break;
            case Screens.ZombieModeEnd: GoogleAnalytics.Instance.LogScreen("ZombieMode - EndScreen"); break;
            case Screens.Loading: GoogleAnalytics.Instance.LogScreen("Loading"); break;
            case Screens.Pregame: GoogleAnalytics.Instance.LogScreen("Brief"); break;
            default:
                GoogleAnalytics.Instance.LogScreen("Unknown screen!");
                break;
        }
    }
}

/*
 * Publishes itself as Instance and loads saved progress from PlayerPrefs in Awake. It reports
 * whether the map at ModeMaps[(int)CurrentMode] is active and whether CurrentLevel is a boss
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamemodeManager : MonoBehaviour {
    public enum Modes {
        Soldier,
        Zombie,
        Beach
    }

    public static GamemodeManager Instance;

    public Modes CurrentMode;
    public int CurrentLevel;

    public bool HasBeenAskedRate;
    public int TotalLevelsUnlocked;
    public int TotalBeachLevelsUnlocked;
    public int ZombieHighscore;

    public List<GameObject> ModeMaps = new List<GameObject>();
    public List<int> BossLevels = new List<int>();

    /// <summary>
    /// Set only by UpdateBossLevelState, so it lags behind changes to CurrentLevel until that
    /// method runs again.
    /// </summary>
    public bool IsBossLevel { get; private set; }

    private void Awake() {
        Instance = this;

        // Keys never saved read as 0, which means nothing is unlocked and the rate question has
        // not been asked.
        HasBeenAskedRate = PlayerPrefs.GetInt("HasBeenAskedRate") == 1;
        TotalLevelsUnlocked = PlayerPrefs.GetInt("LevelsUnlocked");
        TotalBeachLevelsUnlocked = PlayerPrefs.GetInt("BeachLevelsUnlocked");
        ZombieHighscore = PlayerPrefs.GetInt("ZombieHighscore");
    }

    public bool IsCurModeMapActive() {
        return ModeMaps[(int)CurrentMode].activeSelf;
    }

    public void UpdateBossLevelState() {
        IsBossLevel = BossLevels.Contains(CurrentLevel);
    }
}

/*
 * Publishes itself as Instance. Entering a level shows the player and zeroes the level score;
 * exiting hides the player.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    public static PlayerManager Instance;

    public GameObject Player;
    public int CurLevelScore;

    private void Awake() {
        Instance = this;
    }

    public void PlayerEnterLevel() {
        CurLevelScore = 0;
        Player.SetActive(true);
    }

    public void PlayerExitLevel() {
        Player.SetActive(false);
    }
}

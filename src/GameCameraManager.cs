/*
 * Publishes itself as Instance on Awake, holds the bullet-time-on-headshot option and shows the
 * cutscene camera on request.
 */
using UnityEngine;

public class GameCameraManager : MonoBehaviour {
    public static GameCameraManager Instance;

    public bool BulletTimeOnHeadshot;
    public GameObject CutsceneCamera;

    private void Awake() {
        Instance = this;
    }

    public void SetCutsceneCamera() {
        CutsceneCamera.SetActive(true);
    }
}

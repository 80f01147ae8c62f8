/*
 * Copies this object's UIToggle value into the camera manager's BulletTimeOnHeadshot setting on
 * each OptionChanged call.
 */
using UnityEngine;

public class SetBulletTimeHandler : MonoBehaviour {

    private UIToggle SelfToggle;

	private void Awake () {
        SelfToggle = GetComponent<UIToggle>();
	}

    public void OptionChanged() {
        GameCameraManager.Instance.BulletTimeOnHeadshot = SelfToggle.value;
    }
}

using UnityEngine;

public class SkySpin : MonoBehaviour {
    public float SpinSpeed = 0.3f;

    private Vector3 InitialRotation = Vector3.zero;
    private float CurrentRotation;

	// Use this for initialization
	void Awake () {
        // Keeps the authored rotation so the spin is added on top of it.
        InitialRotation = transform.localEulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
        // The angle grows by SpinSpeed degrees per second around Y. At 0.3 that is 18 degrees per
        // minute.
        CurrentRotation += Time.deltaTime * SpinSpeed;

        transform.localEulerAngles = InitialRotation + new Vector3(0, CurrentRotation, 0);
	}
}

/*
 * Plays one of two clips through a single AudioSource, reachable through the static Instance set
 * in Awake.
 */
using UnityEngine;

public class SetSFX : MonoBehaviour {
    public static SetSFX Instance;

    public enum AudioClips {
        MissionStartDrum,
        Beep
    }

    public AudioSource SelfSource;
    public AudioClip MissionStartDrum;
    public AudioClip Beep;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// The clip is reassigned only when it differs; Play restarts the source, cutting off any sound
    /// it was playing, and the pitch stays set for later plays.
    /// </summary>
    public void PlaySFX(AudioClips Clip, float Pitch = 1) {
        switch(Clip) {
            case AudioClips.MissionStartDrum:
                if(SelfSource.clip != MissionStartDrum)
                    SelfSource.clip = MissionStartDrum;
                break;
            case AudioClips.Beep:
                if(SelfSource.clip != Beep)
                    SelfSource.clip = Beep;
                break;
        }

        SelfSource.pitch = Pitch;
        SelfSource.Play();
    }
}

/*
 * Plays a wake sound while the Osy sphere is moving and pauses it when movement stops, switching
 * between a normal and a boost clip. Its volume follows the shared Osy SFX source every frame.
 */
using UnityEngine;

public class OsyWakeSFX : MonoBehaviour {

    public AudioSource myAudioSource;
    public AudioClip wake;
    public AudioClip wakeBoost;

    public Controls controlsComponent;

    private void Start() {
        Find.ComponentIfNull<AudioSource>(ref myAudioSource, gameObject);
        Find.ComponentIfNull<Controls>(ref controlsComponent, Global.osySphere);
    }
    private void Update() {
        if (myAudioSource != null && SetSFXVolume.osyAudioSource != null) {
            myAudioSource.volume = SetSFXVolume.osyAudioSource.volume;
        }
        // Movement counts only when the X or Z component of moveDirection exceeds 0.1 in
        // magnitude. Y is ignored.
        if (Mathf.Abs(controlsComponent.moveDirection.x) > 0.1f || Mathf.Abs(controlsComponent.moveDirection.z) > 0.1f) {
            if (Controls.boosting && myAudioSource.clip != wakeBoost) {
                myAudioSource.clip = wakeBoost;
            } else if (!Controls.boosting && myAudioSource.clip != wake) {
                myAudioSource.clip = wake;
            }
            // Play is called only when the source is idle, so the clip keeps running from frame to
            // frame instead of restarting.
            if (!myAudioSource.isPlaying) {
                myAudioSource.Play();
            }
        } else {
            myAudioSource.Pause();
        }
    }

}

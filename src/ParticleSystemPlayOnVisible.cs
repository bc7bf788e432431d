/*
 * Prewarms the particle system by one full duration on Awake, then plays it only while a camera
 * sees it and pauses it otherwise.
 */
using UnityEngine;

public class ParticleSystemPlayOnVisible : MonoBehaviour {

    public ParticleSystem ps;
    private void Awake() {
        Find.ComponentIfNull<ParticleSystem>(ref ps, gameObject);
        ps.Simulate(ps.duration);
    }

    private void OnBecameVisible() {
        ps.Play();
    }

    private void OnBecameInvisible() {
        ps.Pause();
    }

}

/*
 * Smoothly turns a particle toward the nearest star, except on the title level. It also switches
 * the particle between hidden, shown and solvated looks, each with a matching sound. Enable,
 * Disable and Solvate are driven by other scripts, and Update keeps the volume in step with the
 * Osy SFX source.
 */
using UnityEngine;

public class ParticleLookAtStar : MonoBehaviour {

    public Transform myTransform;
    private Quaternion rotationToTarget;
    private Transform closestStar;
    /// <summary>
    /// Toggles on every call, so the closest star is looked up again only every other frame.
    /// </summary>
    private bool checkedLastFrame;

    public GameObject solvatedWater;

    public AudioSource myAudioSource;
    public AudioClip particleAdd;
    public AudioClip particleRemove;
    public AudioClip particleSolvate;

    private void Start() {
        myAudioSource = audio;
        Find.ComponentIfNull<Transform>(ref myTransform, gameObject);
        Find.FindGameobjectInChildrenIfNull(gameObject, ref solvatedWater, "solvatedWater");
        LookAtStar();
    }

    private void Update() {
        if (myAudioSource != null && SetSFXVolume.osyAudioSource != null) {
            myAudioSource.volume = SetSFXVolume.osyAudioSource.volume;
        }
        LookAtStar();
    }

    public void LookAtStar() {
        //Only have inconsequental particles look at star in game
        if (Application.loadedLevelName != "LVL_TITLE") {
            //Every other frame the particles will get a new star target
            //so the particles dont all target the same star an clump up
            if (!checkedLastFrame) {
                closestStar = LevelManager.GetClosestStar();
                checkedLastFrame = true;
            } else {
                checkedLastFrame = false;
            }
            
            if (closestStar != null) {
                rotationToTarget = Quaternion.LookRotation(closestStar.position - myTransform.position);
                // Slerp with a factor of deltaTime * 5 eases the turn. At 60 fps each frame covers
                // about 8% of the remaining angle.
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotationToTarget, Time.deltaTime * 5.0f);
            } else {
                // When no star was found, the lookup is retried at once instead of waiting for the
                // next alternate frame.
                closestStar = LevelManager.GetClosestStar();
            }
        }
    }


    //Enable with optional bool that if true will enable with solvated water (used for OsyVent particle)
    public void Enable() {
        Enable(false);
    }
    /// <summary>
    /// With preSolvated, the solvated overlay shows at once and no sound plays. Otherwise the
    /// overlay is hidden and the add clip plays if there is an audio source.
    /// </summary>
    public void Enable(bool preSolvated) {
        enabled = true;
        renderer.enabled = true;

        if (preSolvated) {
            solvatedWater.SetActive(true);
        } else {
            solvatedWater.SetActive(false);
            if (myAudioSource != null) {
                myAudioSource.clip = particleAdd;
                myAudioSource.Play();
            }
        }
    }

    public void Disable(bool turningAllOff) {
        renderer.enabled = false;
        // solvatedWater is looked up here again in case it is still unset when Disable runs.
        Find.FindGameobjectInChildrenIfNull(gameObject, ref solvatedWater, "solvatedWater");
        solvatedWater.SetActive(false);
        enabled = false;
        // turningAllOff suppresses the remove sound.
        if (!turningAllOff && myAudioSource != null) {
            myAudioSource.clip = particleRemove;
            myAudioSource.Play();
        }
    }

    public void Solvate() {
        // Solvating takes effect only on a particle that is both enabled and rendered. Otherwise
        // nothing is shown or heard.
        if (enabled && renderer.enabled) {
            solvatedWater.SetActive(true);
            if (myAudioSource != null) {
                myAudioSource.clip = particleSolvate;
                myAudioSource.Play();
            }
        }
    }
}

/*
 * Toggles the solvatedWater object whenever this component is enabled, following solvateOnEnable;
 * Solvate later switches it on and plays myAudioSource.
 */
using UnityEngine;

public class UnsolvatedEnviroParticle : MonoBehaviour
{

    public bool solvateOnEnable;
    public GameObject solvatedWater;
    public AudioSource myAudioSource;

    // Use this for initialization
    void OnEnable()
    {
        Find.ComponentIfNull<AudioSource>(ref myAudioSource, gameObject);

        if(solvateOnEnable)
        {
            solvatedWater.SetActive(true);
        }
        else
        {
            solvatedWater.SetActive(false);
        }
    }

    public void Solvate()
    {
        solvatedWater.SetActive(true);
        // myAudioSource is passed to Find.ComponentIfNull in OnEnable before this runs.
        myAudioSource.Play();
    }
}

/*
 * Keeps Osy's effects AudioSource at the saved effects volume, and publishes it so that the other
 * effect sounds can take the same volume.
 */
using UnityEngine;

public class SetSFXVolume : MonoBehaviour
{
	public static AudioSource osyAudioSource;

	void OnEnable()
	{
		osyAudioSource = GetComponent<AudioSource>();
		Update();
	}

	void Update()
	{
		osyAudioSource.volume = PreviewLabs.PlayerPrefs.GetFloat("FXVolume", 1);
	}
}

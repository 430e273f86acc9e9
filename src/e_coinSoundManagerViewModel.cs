/*
 * Plays the audio source only when e_loadableData.sounds is true.
 */
using UnityEngine;

public class e_coinSoundManagerViewModel : MonoBehaviour {

	public AudioSource audioSource;

	public void PlaySound()
	{
		if (e_loadableData.sounds)
		{
			audioSource.Play();
		}
	}
}

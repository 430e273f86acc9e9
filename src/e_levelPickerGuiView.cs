/*
 * Plays the unlock-fail or unlock-success clip on one shared audio source, only if a source is
 * assigned and sounds are enabled.
 */
using UnityEngine;

public class e_levelPickerGuiView : MonoBehaviour {

	public AudioSource audioSource;
	public AudioClip unlockFailSound;
	public AudioClip unlockSuccededSound;


	public void PlayUnlockFailSound(){
		if (audioSource != null && e_loadableData.sounds) {
			// Stopping first restarts the source cleanly when one clip interrupts another.
			audioSource.Stop ();
			audioSource.clip = unlockFailSound;
			audioSource.Play ();
		}

	}

	public void PlayUnlockSucceedSound(){
		if (audioSource != null && e_loadableData.sounds) {    
			audioSource.Stop ();
			audioSource.clip = unlockSuccededSound;
			audioSource.Play ();
		}
	}

}

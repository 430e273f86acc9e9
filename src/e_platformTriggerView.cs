/*
 * Plays a platform sound on one AudioSource and restarts it on each call: once for a stop, looping
 * for movement. Playback is skipped while e_loadableData.sounds is off, but StopSound stops the
 * source regardless.
 */
using UnityEngine;

public class e_platformTriggerView : MonoBehaviour
{
    public AudioSource audioSource;


    public void PlayPlatformEndSound()
    {
        if (audioSource != null && e_loadableData.sounds)
        {
            audioSource.Stop();
            audioSource.loop = false;
            audioSource.Play();
        }
    }

    public void PlayPlatformMoveSound()
    {
        if (audioSource != null && e_loadableData.sounds)
        {
            audioSource.Stop();
            audioSource.loop = true;
            audioSource.Play();
        }
    }
    public void StopSound()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }
}

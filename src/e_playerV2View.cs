/*
 * Plays the player's sounds and sets its colors. Jump and land share one AudioSource, and each
 * call stops it and swaps the clip, so a new sound cuts off the last. The death sound has its own
 * source and is not interrupted by them. Start replaces blueColor with GameData.playerColor and
 * applies it to every sprite, while ChangeColor later recolors only sr.
 */
using UnityEngine;

public class e_playerV2View : MonoBehaviour
{
    public AudioSource audioSource; 
    public AudioSource deathAudioSource;
    public AudioClip jumpSound;
    public AudioClip landSound;
    public AudioClip explosionSound;
    public SpriteRenderer sr;
    public SpriteRenderer[] sr2;


    public Color blueColor = Color.blue;
    public Color yellowColor = Color.yellow;

    void Start()
    {
        blueColor = GameData.playerColor;
        sr.color = blueColor;
       
        for (int i = 0; i < sr2.Length; i++)
        {
            sr2[i].color = blueColor;
        }
    }

    public void PlayJumpSound()
    {
        if (audioSource != null  && e_loadableData.sounds)
        {
            audioSource.Stop();
            audioSource.clip = jumpSound;
            audioSource.Play();
        }
    }

    public void PlayLandSound()
    {
        if (audioSource != null && e_loadableData.sounds)
        {
            audioSource.Stop();
            audioSource.clip = landSound;
            audioSource.Play();
        }
    }

    public void PlayDeathSound()
    {
        if (audioSource != null && e_loadableData.sounds)
        {
            deathAudioSource.Play();
        }
    }

    /// <summary>
    /// Yellow while a press can act, blue otherwise, as e_playerView does.
    /// </summary>
    public void ChangeColor(bool canJump)
    {
        if (canJump)
        {
            sr.color = yellowColor;
        }
        else sr.color = blueColor;
    }
}

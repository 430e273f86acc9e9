/*
 * Spins clockwise at rotationSpeed degrees per second. When a Player-tagged collider enters the
 * trigger, it plays an optional sound, then broadcasts OnGameEnded.
 */
using UnityEngine;

public class e_gameEndViewModel : MonoBehaviour
{
	public AudioSource audioSource;
	public float rotationSpeed = 50;
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Player")
		{
			PlayPickUpSound();
			Messenger.Broadcast(Message.OnGameEnded);
		}
	}
	
	void Update()
	{
		transform.Rotate(Vector3.forward * (Time.deltaTime * rotationSpeed * -1));
	}
	
	void PlayPickUpSound()
	{
		if (audioSource != null)
		{
			if (e_loadableData.sounds)
			{
				audioSource.Play();
			}
		}
	}
}

/*
 * Plays the coin sound when a Player-tagged object enters this trigger while moving right or
 * standing still horizontally.
 */
using UnityEngine;

public class e_coinSoundManagerController : MonoBehaviour {

	public e_coinSoundManagerViewModel ViewModel;

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
			if (rb.velocity.x >= 0f)
			{
				ViewModel.PlaySound();
			}
		}
	}
}

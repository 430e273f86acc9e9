/*
 * Broadcasts OnTryKillPlayer whenever a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class e_gameResetterViewModel : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Player")
		{
			Messenger.Broadcast(Message.OnTryKillPlayer);
		}
	}
}

/*
 * Calls Messenger.Cleanup each time this component is disabled.
 */
using UnityEngine;

public sealed class MessengerCleaner : MonoBehaviour
{
	public void OnDisable()
	{
		Messenger.Cleanup();
	}
}

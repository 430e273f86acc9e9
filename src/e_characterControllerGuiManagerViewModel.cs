/*
 * Handlers for the on-screen left and right buttons. Each broadcasts OnMoveButtonAction with the
 * button side, passing true on press and false on release.
 */
using UnityEngine;

public class e_characterControllerGuiManagerViewModel : MonoBehaviour
{
	public void ButtonLeftDown()
	{
		Messenger.Broadcast(Message.OnMoveButtonAction, ButtonType.Left, true);
	}

	public void ButtonLeftUp()
	{
		Messenger.Broadcast(Message.OnMoveButtonAction, ButtonType.Left, false);
	}

	public void ButtonRightDown()
	{
		Messenger.Broadcast(Message.OnMoveButtonAction, ButtonType.Right, true);
	}

	public void ButtonRightUp()
	{
		Messenger.Broadcast(Message.OnMoveButtonAction, ButtonType.Right, false);
	}
}

/*
 * Makes an orthographic camera follow the player within rectangular world limits. Start sizes the
 * view to targetWidth/100 units wide, fixes or widens the limits on each axis, fetches the player
 * through the messenger and sets the background colour. FixedUpdate then clamps the camera centre
 * so the view stays inside the limits on each movable axis. Other objects can read the limits
 * through a messenger receiver.
 */
using UnityEngine;

public class e_cameraManagerViewModel : MonoBehaviour
{
	public Camera sceneCamera;
	public e_cameraManagerView View;

	public float topLimit, bottomLimit;
	public float leftLimit, rightLimit;
	public int targetWidth = 1280;

	public bool canMoveHorizontally;
	public bool canMoveVertically;

	private float aspectRatio ;
	private float sizeVertical;
	private float sizeHorizontal;
	
	private GameObject playerRef;

	void OnEnable()
	{
		// This is registered in OnEnable, which runs before Start adjusts the limits, so any query
		// answered before Start returns the inspector values.
		Messenger.AddReceiverListener<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, ReceiveLimitPosition);
	}

	float ReceiveLimitPosition(LimitType lt)
	{
		switch (lt)
		{
			case(LimitType.Left):
				return leftLimit;
			case(LimitType.Right):
				return rightLimit;
			case(LimitType.Top):
				return topLimit;
			case(LimitType.Bottom):
				return bottomLimit;
			default:
				return 0f;
		}
	}

	// Use this for initialization
	void Start ()
	{
		aspectRatio = (float)Screen.width / (float)Screen.height;

		// Order matters here: aspectRatio feeds the camera size, and the limit setup reads
		// sizeVertical, sizeHorizontal and orthographicSize.
		RearrangeCameraDistance();
		InitializeCameraLimits();
		GetPlayerReference();
		ChangeCameraColor();
	}

	void GetPlayerReference()
	{
		// FixedUpdate dereferences playerRef on every physics step, so a receiver for the player
		// object must already answer by this Start.
		playerRef = Messenger.BroadcastReceiver<GameObject>(ReceiveMessage.ReceivePlayerGameObject);
	}

	// Update is called once per frame
	void FixedUpdate () {
		RearrangeCameraToPlayer ();
	}

	void RearrangeCameraDistance()
	{
		// For example, a target width of 1280 on a 1920x1080 screen gives 1280/1.778/200 = 3.6,
		// which is half of a 7.2-unit view height; the half-width is 1280/200 = 6.4.
		sceneCamera.orthographicSize = targetWidth / aspectRatio / 200f;
		sizeVertical = sceneCamera.orthographicSize;
		sizeHorizontal = targetWidth / 200f;
	}

	void ChangeCameraColor()
	{
		View.ChangeCameraColor(sceneCamera);
	}

	void DrawDebugLines()
	{
		Debug.DrawRay(new Vector3(0f, topLimit, 0f), Vector3.left * 100f, Color.red);
		Debug.DrawRay(new Vector3(0f, topLimit, 0f), Vector3.right * 100f, Color.red);
		Debug.DrawRay(new Vector3(0f, bottomLimit, 0f), Vector3.left * 100f, Color.red);
		Debug.DrawRay(new Vector3(0f, bottomLimit, 0f), Vector3.right * 100f, Color.red);

		Debug.DrawRay(new Vector3(leftLimit, 0f, 0f), Vector3.up * 100f, Color.red);
		Debug.DrawRay(new Vector3(leftLimit, 0f, 0f), Vector3.down * 100f, Color.red);
		Debug.DrawRay(new Vector3(rightLimit, 0f, 0f), Vector3.up * 100f, Color.red);
		Debug.DrawRay(new Vector3(rightLimit, 0f, 0f), Vector3.down * 100f, Color.red);
	}

	void InitializeCameraLimits()
	{
		//EXPLANATION: IF BOTH ARE TRUE, THEN LETS NOT SET IT.

		//If still one of them, then lets just make it right.
		if ((!canMoveHorizontally) || (!canMoveVertically))
		{
			// Lets initialize top and bottom limit.
			if (!canMoveVertically)
			{
				// A fixed axis gets limits equal to the view edges around the origin. They are
				// only reported to receivers, because the follow code skips this axis.
				topLimit = sceneCamera.orthographicSize;
				bottomLimit = -topLimit;
			}
			else
			{
				// A vertical range smaller than the view height is widened evenly to match it. For
				// example, top 5 and bottom 0 with sizeVertical 3.6 add 2.2 in total, giving 6.1
				// and -1.1.
				if ((topLimit - bottomLimit) < ((sizeVertical * 2f)))
				{
					float target = ((sizeVertical * 2f) - ((topLimit - bottomLimit)));
					topLimit += target / 2f;
					bottomLimit -= target / 2f;
				}
			}

			// Lets initialize left and right limit.
			if (!canMoveHorizontally)
			{
				leftLimit = -targetWidth / 200f;
				rightLimit = -leftLimit;
			}
			else
			{
				if ((rightLimit - leftLimit) < ((sizeHorizontal * 2f)))
				{
					float target = ((sizeHorizontal * 2f) - ((rightLimit - leftLimit)));
					rightLimit += target / 2f;
					leftLimit -= target / 2f;
				}
			}
		}
	}

	void RearrangeCameraToPlayer()
	{
		Vector3 target = playerRef.transform.position;
		Vector3 pos = transform.position;
		bool shouldRearrange = false;

		if (canMoveHorizontally)
		{
			// This keeps the view edge inside the limits. With leftLimit -10 and sizeHorizontal
			// 6.4, a player at x = -12 holds the camera at -3.6.
			if (target.x < leftLimit + sizeHorizontal)
			{
				pos.x = leftLimit + sizeHorizontal;
			}
			else if (target.x > rightLimit - sizeHorizontal)
			{
				pos.x = rightLimit - sizeHorizontal;
			}
			else
			{
				pos.x = target.x;
			}
			// This is set for any movable axis, so when neither axis moves the transform is never
			// written.
			shouldRearrange = true;
		}

		if (canMoveVertically)
		{
			if (target.y < bottomLimit + sizeVertical)
			{
				pos.y = bottomLimit + sizeVertical;
			}
			else if (target.y > topLimit - sizeVertical)
			{
				pos.y = topLimit - sizeVertical;
			}
			else
			{
				pos.y = target.y;
			}
			shouldRearrange = true;
		}

		if (shouldRearrange)
		{
			transform.position = pos;
		}
	}

	/// <summary>
	/// Draws an editor outline of the four limits while the object is selected, then restores
	/// Gizmos.color afterwards.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Color origColor = Gizmos.color;
		
		Gizmos.color = Color.red;

		Vector3 drawStart = new Vector3(-100f, topLimit, 0f);
		Gizmos.DrawLine(drawStart, drawStart + Vector3.right * 200f);

		drawStart = new Vector3(-100f, bottomLimit, 0f);
		Gizmos.DrawLine(drawStart, drawStart + Vector3.right * 200f);

		drawStart = new Vector3(leftLimit, 100f, 0f);
		Gizmos.DrawLine(drawStart, drawStart + Vector3.down * 200f);
		
		drawStart = new Vector3(rightLimit, 100f, 0f);
		Gizmos.DrawLine(drawStart, drawStart + Vector3.down * 200f);

		Gizmos.color = origColor;
	}
}

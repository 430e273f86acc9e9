/*
 * Moves one platform along a vertical path between where it stands at initialization and a point
 * nrSquares squares below, on command from a caller such as e_platformTriggerViewModel.
 * InitializePlatform must run first because it captures both ends and both speeds. The other
 * methods snap the platform to an end, set a velocity, or place it part-way.
 */
using UnityEngine;

public class e_movingUpDownPlatformViewModel : MonoBehaviour
{
    public Rigidbody2D rb2D;
    
    public int nrSquares;

    public SpriteRenderer pathObject;
    public Collider2D platform;

    Vector3 speedUp = Vector3.zero;
    Vector3 speedDown = Vector3.zero;

    Vector3 upPos = Vector3.zero;
    Vector3 downPos = Vector3.zero;

    public void InitializePlatform(float deltaTimeUp, float deltaTimeDown)
    {
        // The top end is read from where the platform stands at call time, so it must be at the
        // top then.
        upPos = platform.transform.localPosition;
        downPos = platform.transform.localPosition + Vector3.down * GameData.squareWidth * nrSquares;


        Vector3 downPosWorldSpace = this.transform.TransformPoint(downPos);

        Vector3 upPosWorldSpace = this.transform.TransformPoint(upPos);

        // Each speed covers the path in its given time. For example, 2 squares of width 1 with
        // deltaTimeUp 0.5 gives 4 units per second upward.
        speedUp = (upPosWorldSpace - downPosWorldSpace).normalized * GameData.squareWidth * nrSquares / deltaTimeUp;
        speedDown = (downPosWorldSpace - upPosWorldSpace).normalized * GameData.squareWidth * nrSquares / deltaTimeDown;

        if (pathObject != null)
        {
            pathObject.transform.position = platform.bounds.center;
            // The path sprite is centered on the platform's bounds and stretched on y to
            // nrSquares.
            pathObject.transform.localScale = new Vector3(pathObject.transform.localScale.x, nrSquares, pathObject.transform.localScale.z);
            pathObject.color = GameData.platformPathColor;

        }
        else Debug.LogWarning("pathObject is null");
    }

    

    public void MakeUp()
    {
        platform.transform.localPosition = upPos;
        rb2D.velocity = Vector3.zero;
    }

    public void MakeDown()
    {
        platform.transform.localPosition = downPos;
        rb2D.velocity = Vector3.zero;
    }

    public void MakeMoveUp()
    {
        rb2D.velocity = speedUp;
    }

    public void MakeMoveDown()
    {
        rb2D.velocity = speedDown;
    }

    public void MakeRatio(float ratio)
    {
        ratio = Mathf.Clamp01(ratio);
        // 0 is the top, 1 is the bottom and 0.5 is halfway; values outside that range are clamped.
        platform.transform.localPosition = Vector3.Lerp(upPos, downPos, ratio);
    }
	
}

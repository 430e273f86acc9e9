using UnityEngine;

public static class MathHelper {

	/// <summary>
	/// An exact half rounds down: 2.5 gives 2, 2.6 gives 3.
	/// </summary>
	public static int ClosestInt (float x)
	{
		float r = x - Mathf.Floor (x);

		if (r <= .5f) {
			return (int)Mathf.Floor (x);
		}

			return (int)Mathf.Floor (x) + 1;		
	}

	/**
	 * Check if p3 is to the left of p1-p2.
	 */
	public static bool PointOnLeft (Vector2 p1, Vector2 p2, Vector2 p3)
	{
		return (p1.x*p2.y + p2.x*p3.y + p3.x*p1.y - p3.x*p2.y - p2.x*p1.y - p1.x*p3.y) > 0;
	}



}

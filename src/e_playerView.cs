/*
 * Tints the player sprite yellow when a press can act and blue otherwise, using the two inspector
 * colors.
 */
using UnityEngine;

public class e_playerView : MonoBehaviour
{
    public SpriteRenderer sr;

    public Color blueColor = Color.blue;
    public Color yellowColor = Color.yellow;

    public void ChangeColor(bool canJump)
    {
        if (canJump)
        {
            sr.color = yellowColor;
        }
        else sr.color = blueColor;
    }
}

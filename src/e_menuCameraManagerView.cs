/*
 * Sets the main camera's background to the shared wall color.
 */
using UnityEngine;

public class e_menuCameraManagerView : MonoBehaviour
{
    public void ChangeColor()
    {
        Camera.main.backgroundColor = GameData.regularWallColor;
    }
}

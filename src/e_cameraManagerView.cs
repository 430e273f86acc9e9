/*
 * Sets a given camera's background colour from the shared GameData.backgroudColor value.
 */
using UnityEngine;

public class e_cameraManagerView : MonoBehaviour {

	public void ChangeCameraColor(Camera sceneCamera)
	{
		sceneCamera.backgroundColor = GameData.backgroudColor;
	}
}

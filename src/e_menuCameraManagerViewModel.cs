/*
 * On start, has its view recolor the main camera background.
 */
using UnityEngine;

public class e_menuCameraManagerViewModel : MonoBehaviour
{
    public e_menuCameraManagerView View;

    void Start()
    {
        View.ChangeColor();
    }

}

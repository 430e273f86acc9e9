/*
 * Quits the application on the frame Escape is pressed.
 */
using UnityEngine;

public class e_mainMenuEscManagerViewModel : MonoBehaviour
{

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}

/*
 * Lets the Escape key fire the back-to-menu button's click handlers, but only while that button is
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_levelPickerEscManagerViewModel : MonoBehaviour {

    public Button backToMenuBtn;

 

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        { 
            if (backToMenuBtn.IsInteractable())
            {
                backToMenuBtn.onClick.Invoke();
            }
        }
    }
}

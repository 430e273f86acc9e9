/*
 * The start button begins a fade tagged goToLevelPickerFade, and when that fade ends the LevelPick
 * scene loads. The listener is removed on disable.
 */
using UnityEngine;

public class e_mainMenuPanelManagerViewModel : MonoBehaviour
{

    void OnEnable()
    {
        Messenger.AddListener<string>(Message.OnEndFadeToOpaque, OnEndFade);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>(Message.OnEndFadeToOpaque, OnEndFade);
    }

    void OnEndFade(string str)
    {
        if(str == "goToLevelPickerFade")
        {
            Application.LoadLevel("LevelPick");
        }
    }

    public void OnStartButtonPressed()
    {
        Messenger.Broadcast<float, string>(Message.OnStartFadeToOpaque, 0.1f, "goToLevelPickerFade");
    }
}

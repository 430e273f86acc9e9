/*
 * Styles the pause panel with the game colors and handles its back-to-menu action. The button
 * starts a fade with length 0.1 tagged backToMenuFade. When a fade with that tag ends, the game is
 * unpaused and the MainMenu scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_pnlGamePausedView : MonoBehaviour {
	public Button btn_resume;
	public Button btn_retry;
	public Button btn_backToMenu;
	public Image background;

	public e_gamePauserViewModel gamePauser;

	// Use this for initialization
	void Start () {
		btn_resume.image.color = GameData.buttonColor;
		btn_retry.image.color = GameData.buttonColor;
		btn_backToMenu.image.color = GameData.buttonColor;

		background.color = GameData.menuBackgroudColor; 
	}


	void OnEnable(){
		Messenger.AddListener<string> (Message.OnEndFadeToOpaque, OnEndFadeToOpaque);
	}

	/// <summary>
	/// Removing the listener on disable stops a hidden panel from reacting to fades.
	/// </summary>
	void OnDisable(){
		Messenger.RemoveListener<string> (Message.OnEndFadeToOpaque, OnEndFadeToOpaque);
	}

	public void OnBackToMain()
	{
		Messenger.Broadcast<float, string> (Message.OnStartFadeToOpaque, 0.1f, "backToMenuFade");
	}

	private void OnEndFadeToOpaque(string str){
		
		// The tag filter ignores other fades, and the loading check stops a second scene load from
		// starting.
		if (str == "backToMenuFade" && ! Application.isLoadingLevel) {

			gamePauser.UnpauseGame (); //this must be here because the button cannot be inactive before the button click has engaged

			Application.LoadLevel("MainMenu");
		
		}

	
	}
}

/*
 * Each frame, a pressed Escape key clicks the first interactable button in this order: pause, then
 * the first back-to-menu button, then the second, so one press fires at most one click.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_backButtonInGameManagerViewModel : MonoBehaviour {

	public Button btn_pause;
	public Button btn_backToMenu1;
	public Button btn_backToMenu2;
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(btn_pause.IsInteractable())
			{
				btn_pause.onClick.Invoke();
			}
			else if(btn_backToMenu1.IsInteractable())
			{
				btn_backToMenu1.onClick.Invoke();
			}
			else if(btn_backToMenu2.IsInteractable())
			{
				btn_backToMenu2.onClick.Invoke();
			}
		}
	}
}

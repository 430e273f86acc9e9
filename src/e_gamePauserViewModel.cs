/*
 * Pauses and resumes by setting Time.timeScale to 0 or 1. Ads are shown only on a
 * running-to-paused change and hidden only on the reverse.
 */
using UnityEngine;

public class e_gamePauserViewModel : MonoBehaviour
{
	public void PauseGame()
	{
		if (Time.timeScale == 1f)
		{
			e_adsManagerViewModel.DisplayAds();
		}
		
		Time.timeScale = 0f;
	}
	
	public void UnpauseGame()
	{
		if (Time.timeScale == 0f)
		{
			e_adsManagerViewModel.HideAds();
		}
		
		Time.timeScale = 1f;
	}

	// Use this for initialization
	void Start () {
		UnpauseGame();
	}
}

/*
 * Drives the round cycle through the messenger. The scene starts with a transparent fade tagged
 * gameStartFade, and its completion sets the InGame state. A death waits deathAnimDuration, fades
 * to opaque with the tag playerDeadFade and sets InFade. That fade's completion starts a new
 * gameStartFade and sets InitializeRound, which loops the cycle. The string tags let the handlers
 * ignore fades that were started elsewhere.
 */
using UnityEngine;
using System.Collections;

public class e_gameRoundManagerViewModel : MonoBehaviour
{
	public float deathAnimDuration = 0.2f;
	public float fadeToTransparentTime = 0.1f;
	public float fadeToOpaqueTime = 0.1f;
	
	// Use this for initialization
	void Start () {
		Messenger.Broadcast(Message.OnStartFadeToTransparent, fadeToTransparentTime, "gameStartFade");
	}
	
	void OnEnable()
	{
		Messenger.AddListener(Message.OnDeath, HandleDeath);
		Messenger.AddListener<string>(Message.OnEndFadeToOpaque, HandleFadeOpaqueFinish);
		Messenger.AddListener<string>(Message.OnEndFadeToTransparent, HandleFadeTransparentFinish);
	}
	
	void HandleFadeOpaqueFinish(string str)
	{
		if (str == "playerDeadFade")
		{
			Messenger.Broadcast(Message.OnStartFadeToTransparent, fadeToTransparentTime, "gameStartFade");
			Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InitializeRound);
		}
	}
	
	void HandleFadeTransparentFinish(string str)
	{
		if (str == "gameStartFade")
		{
			Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InGame);
		}
	}
	
	void HandleDeath()
	{
		StartCoroutine(HandleDeathCo());
	}
	
	IEnumerator HandleDeathCo()
	{
		// WaitForSeconds uses scaled time, so a Time.timeScale of zero stalls this delay.
		yield return new WaitForSeconds(deathAnimDuration);
		Messenger.Broadcast(Message.OnStartFadeToOpaque, fadeToOpaqueTime, "playerDeadFade");
		Messenger.Broadcast(Message.OnGameStateChanged, GameState.Platformer_InFade);
	}
}

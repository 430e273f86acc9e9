/*
 * Marks the player's starting point and returns the player there at every round-initialize
 * message. Start asks the messenger for the player object and moves this object onto it, so this
 * transform holds the spawn point.
 */
using UnityEngine;

public class e_playerRespawnerViewModel : MonoBehaviour 
{
    GameObject player;

	void Start () 
    {
        player = Messenger.BroadcastReceiver<GameObject>(ReceiveMessage.ReceivePlayerGameObject);
        transform.position = player.transform.position;
	}

    void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    void OnGameStateChanged(GameState gs)
    {
        if (gs == GameState.Platformer_InitializeRound)
        {
            player.transform.position = transform.position;
        }
    }
}

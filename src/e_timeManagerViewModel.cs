/*
 * Keeps the static clock read by timed objects. It starts at zero, grows by the frame time in
 * every Update, and resets to zero on Platformer_InitializeRound.
 */
using UnityEngine;

public class e_timeManagerViewModel : MonoBehaviour {

	// Use this for initialization
	void Start () {
        currentTime = 0;
	}

    void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    private void OnGameStateChanged(GameState gs)
    {

        if (gs == GameState.Platformer_InitializeRound)
        {
            currentTime = 0;
        }
    }
		
	// Update is called once per frame
	void Update () {

        currentTime += Time.deltaTime;


	}

    /// <summary>
    /// Static, so every reader shares one value without needing a reference to this component.
    /// </summary>
    public static float currentTime = 0;
}

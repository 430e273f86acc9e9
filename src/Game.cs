using UnityEngine;

/// <summary>
/// Owns the current game state. Others change it by broadcasting OnGameStateChanged and read it
/// through ReceiveCurrentGameState.
/// </summary>
public class Game : MonoBehaviour
{
    private GameState currentGameState; // the currnet gamestate

    // this parameter allows us to change what the starting level in teh inspector
    public GameState startGameState;

    // Our list of viewmodel scripts that we need to ensure are initialized
    // Just put all the scripts on the prefab in the viwmodels GO
    public ExtendedMonoBehavior[] viewModelsToInitialize;

    public virtual void OnEnable()
    {
        // Set up our listeners and recievers
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, (gs) =>
        {
            // The old state is kept before it is overwritten, so OnGameStateJustChangedFromTo gets
            // both states.
            GameState oldGameState = currentGameState;
            currentGameState = gs;
            Messenger.Broadcast<GameState, GameState>(Message.OnGameStateJustChangedFromTo, oldGameState, currentGameState);

            // Switching to None re-initialises every view model for a fresh start.
            if (gs == GameState.None)
            {
                // Our game just shutdown, clean up what we can
                InitializeAll();
            }
        });

        Messenger.AddReceiverListener<GameState>(ReceiveMessage.ReceiveCurrentGameState, delegate()
        {
            return currentGameState;
        });
    }

    public virtual void Start()
    {
        StartGame();
    }

    public virtual void StartGame()
    {
        // View models are reset before the first state broadcast, so they react from a clean
        // state.
        InitializeAll();
        // The listener in OnEnable sets the state, so the first OnGameStateJustChangedFromTo goes
        // from Initializing to the start state.
        Messenger.Broadcast<GameState>(Message.OnGameStateChanged, startGameState);
    }

    public void InitializeAll()
    {
        // Send all our scripts the initialize msg
        for(int i = 0; i < viewModelsToInitialize.Length; i++)
        {
            viewModelsToInitialize[i].Initialize();
        }
    } 
}

using UnityEngine;

/// <summary>
/// Base class for components active only in activeGameStates. OnActivate and OnDeactivate run only
/// when isActive actually flips, never twice in a row.
/// </summary>
public class ExtendedController : MonoBehaviour
{
    public GameState[] activeGameStates;     // The gamestates we are active in
    public bool isActive = false;        // Are we active in this gamestate?

    public virtual void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    /// <summary>
    /// A listed state keeps the component active, and any other state deactivates it. An empty
    /// array means it is never active.
    /// </summary>
    public virtual void OnGameStateChanged(GameState newGameState)
    {
        for(int i = 0; i < activeGameStates.Length; i++)
        {
            if(activeGameStates[i] == newGameState)
            {
                if(!isActive)
                {
                    isActive = true;
                    OnActivate();
                }
                return;
            }
        }

        // If we've made it here, the gamestate change is not one we're active on

        if(isActive)
        {
            isActive = false;
            OnDeactivate();
        }
    }

    public virtual void OnActivate()
    {
    }

    public virtual void OnDeactivate()
    {
    }

    void Update()
    {
       
    }// finish update
}// finish script

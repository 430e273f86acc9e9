using UnityEngine;

/// <summary>
/// Same rule as ExtendedView, but it looks up any Renderer at each change instead of caching a
/// SpriteRenderer.
/// </summary>
public class ExtendedView2 : MonoBehaviour
{
    public GameState[] visibleGameStates;     // The gamestates we are visible in
    public bool isVisible = false;        // Are we visisble in this gamestate?

    public virtual void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    /// <summary>
    /// OnVisible and OnInvisible run only when isVisible flips. An empty array keeps the object
    /// hidden.
    /// </summary>
    public virtual void OnGameStateChanged(GameState newGameState)
    {
        for(int i = 0; i < visibleGameStates.Length; i++)
        {
            if(visibleGameStates[i] == newGameState)
            {
                if(!isVisible)
                {
                    isVisible = true;
                    OnVisible();
                }
                return;
            }
        }

        // If we've made it here, the gamestate change is not one we're visible on

        if(isVisible)
        {
            isVisible = false;
            OnInvisible();
        }
    }

    public virtual void OnVisible()
    {
        // Do we have a renderer, and if so enable it

        if(GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = true;
        }
    }

    public virtual void OnInvisible()
    {
        // Do we have a renderer, and if so disable it
        if(GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}

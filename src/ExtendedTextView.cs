using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Shows any Renderer on this object only while the state is in visibleGameStates.
/// </summary>
public class ExtendedTextView : MonoBehaviour
{
    public GameState[] visibleGameStates;     // The gamestates we are visible in
    public bool isVisible = false;        // Are we visisble in this gamestate?

    void Awake()
    {
    }// end void Awake()

    public virtual void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    /// <summary>
    /// OnVisible and OnInvisible run only when isVisible flips. Repeating the same state does
    /// nothing.
    /// </summary>
    public virtual void OnGameStateChanged(GameState newGameState)
    {
        // Logs every state change this object receives.
        Debug.Log("---------" + newGameState.ToString());
        for (int i = 0; i < visibleGameStates.Length; i++)
        {
            if (visibleGameStates[i] == newGameState)
            {
                if (!isVisible)
                {
                    isVisible = true;
                    OnVisible();
                }
                return;
            }
        }

        // If we've made it here, the gamestate change is not one we're visible on

        if (isVisible)
        {
            isVisible = false;
            OnInvisible();
        }
    }// end void OnGameStateChanged(GameState newGameState)

    public virtual void OnVisible()
    {
        // Do we have a renderer, and if so enable it

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = true;
        }
    }// end void OnVisible()

    public virtual void OnInvisible()
    {
        // Do we have a renderer, and if so disable it
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }// end void OnInvisible()
}

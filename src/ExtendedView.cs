/*
 * Shows or hides a sprite by game state. Each OnGameStateChanged broadcast is checked against
 * visibleGameStates, and the SpriteRenderer cached in Awake is switched on or off only when
 * visibility actually flips.
 */
using UnityEngine;


public class ExtendedView : MonoBehaviour
{
    public GameState[] visibleGameStates;     // The gamestates we are visible in
    public bool isVisible = false;        // Are we visisble in this gamestate?
    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    public virtual void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    /// <summary>
    /// A linear search where a match returns early, so OnVisible runs only on a hidden-to-visible
    /// change. With two listed states, moving between them calls nothing, and moving to an unlisted
    /// state calls OnInvisible once.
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

        if(isVisible)
        {
            isVisible = false;
            OnInvisible();
        }
    }

    public virtual void OnVisible()
    {
        if(spriteRenderer != null)
        {
            spriteRenderer.enabled = true;
        }
    }

    public virtual void OnInvisible()
    {
        if(spriteRenderer != null)
        {
            spriteRenderer.enabled = false;
        }
    }

    public virtual void ChangeColor(Color color)
    {
        spriteRenderer.color = color;
    }
}

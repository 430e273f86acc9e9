/*
 * Turns two buttons into movement and jumps. A held button pushes the player left or right each
 * physics step, and a jump is tried when the two buttons change close together. A press counts if
 * the other button was released within maxDeltaBetweenUpDown, and a release counts if the other
 * was pressed within maxDeltaBetweenDownUp. Update ages the four timers and refreshes the player's
 * color. On Windows it also feeds the arrow keys into the same handlers.
 */
using UnityEngine;

public class e_playerController : MonoBehaviour
{
    public e_playerViewModel ViewModel;
    public bool leftButton;

    bool buttonLeftDown = false;
    bool buttonRightDown = false;


    public float maxDeltaBetweenDownUp = 0.2f;
    public float maxDeltaBetweenUpDown = 0.1f;

    /// <summary>
    /// Timers start at 5 seconds, well past both windows, so the first press or release cannot
    /// trigger a jump.
    /// </summary>
    float lastLeftUp = 5;
    float lastRightUp = 5;

    float lastLeftDown = 5;
    float lastRightDown = 5;

    public void ButtonLeftDown()
    {
        buttonLeftDown = true;
        // Example: right is released and left is pressed 0.08 s later; 0.08 <= 0.1, so a jump is
        // tried.
        if(lastRightUp <= maxDeltaBetweenUpDown)
        {
            ViewModel.TryJump();
        }
        lastLeftDown = 0;

    }
    public void ButtonLeftUp()
    {
        buttonLeftDown = false;
        if (lastRightDown <= maxDeltaBetweenDownUp)
        {
            ViewModel.TryJump();
        }
        lastLeftUp = 0;

    }

    public void ButtonRightDown()
    {
        buttonRightDown = true;
        if (lastLeftUp <= maxDeltaBetweenUpDown)
        {
            ViewModel.TryJump();
        }
        lastRightDown = 0;
    }

    public void ButtonRightUp()
    {
        buttonRightDown = false;
        if (lastLeftDown <= maxDeltaBetweenDownUp)
        {
            ViewModel.TryJump();
        }
        lastRightUp = 0;
    }

    void FixedUpdate()
    {
        if (buttonLeftDown)
        {
            ViewModel.Move(-1, false);
        }
        if (buttonRightDown)
        {
            ViewModel.Move(1, false);
        }
    }

    void Update()
    {
        lastLeftUp += Time.deltaTime;
        lastRightUp += Time.deltaTime;
        lastLeftDown += Time.deltaTime;
        lastRightDown += Time.deltaTime;

        // The color hint shows while a button is held or within the press window after a release;
        // the view model also requires ground or wall contact.
        if (buttonLeftDown || buttonRightDown || lastLeftUp <= maxDeltaBetweenUpDown || lastRightUp <= maxDeltaBetweenUpDown)
        {
            ViewModel.ChangeColor(true);
        }
        else ViewModel.ChangeColor(false);

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                ButtonLeftDown();
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                ButtonRightDown();
            }

            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                ButtonLeftUp();
            }

            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                ButtonRightUp();
            }
        }
    }
	
}

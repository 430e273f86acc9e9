/*
 * Turns left and right button events into movement and jumps for the second player model. Events
 * come from OnMoveButtonAction messages or, on Windows, from the arrow keys. One held button moves
 * the player its way. Pressing the second button while the first is held tries a normal jump, and
 * every press also tries a wall jump on its own side. A failed attempt opens a retry window, and
 * Update keeps retrying until maxDeltaBefore or maxDeltaBeforeWall runs out. This lets a press
 * made slightly early still jump, and any success closes every window.
 */
using UnityEngine;

public class e_playerV2Controller : MonoBehaviour
{
    public e_playerV2ViewModel ViewModel;
    public bool leftButton;

    bool buttonLeftDown = false;
    bool buttonRightDown = false;


    /// <summary>
    /// Records which held button drives movement. The first one pressed keeps control while the
    /// second is also held, and releasing one hands control to the other.
    /// </summary>
    ButtonType activeButton;

    public float maxDeltaBefore = 0.1f;
    public float maxDeltaBeforeWall = 0.2f;

    /// <summary>
    /// Seconds since each kind of jump last failed; starting at 5 keeps the retry windows closed
    /// until a press fails.
    /// </summary>
    float lastNormalJumpFail = 5;
    float lastWallJumpLeftFail = 5;
    float lastWallJumpRightFail = 5;


    void OnEnable()
    {
        Messenger.AddListener<ButtonType, bool>(Message.OnMoveButtonAction, AnalizeButtonAction);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<ButtonType, bool>(Message.OnMoveButtonAction, AnalizeButtonAction);
    }

    void AnalizeButtonAction(ButtonType bt, bool isDown)
    {
        if (bt == ButtonType.Left)
        {
            if (isDown)
            {
                ButtonLeftDown();
            }
            else ButtonLeftUp();
        }
        else if (bt == ButtonType.Right)
        {
            if (isDown)
            {
                ButtonRightDown();
            }
            else ButtonRightUp();
        }
    }

    public void ButtonLeftDown()
    {
        bool jumpd = false;
        buttonLeftDown = true;
        // A press while the other button is held asks for a normal jump; a failure opens the
        // normal retry window.
        if (buttonRightDown)
        {
            jumpd = ViewModel.TryJump();
            if (!jumpd)
            {
                lastNormalJumpFail = 0;
            }
            else RedoAllJumpFails();
        }
        else activeButton = ButtonType.Left;
        // A wall jump toward this side is tried on every press. Its window opens only if both
        // attempts failed, and any success closes all windows.
        bool jumpw = ViewModel.TryWallJump(ButtonType.Left);
        if (!jumpw && !jumpd)
        {
            lastWallJumpLeftFail = 0;
        }
        else RedoAllJumpFails();

    }
    public void ButtonLeftUp()
    {
        buttonLeftDown = false;
        if (buttonRightDown)
        {
            activeButton = ButtonType.Right;
        }
        else activeButton = ButtonType.None;

    }

    public void ButtonRightDown()
    {
        bool jumpd = false;
        buttonRightDown = true;
        if (buttonLeftDown)
        {
            jumpd = ViewModel.TryJump();
            if (!jumpd)
            {
                lastNormalJumpFail = 0;
            }
            else RedoAllJumpFails();
        }
        else activeButton = ButtonType.Right;
        bool jumpw = ViewModel.TryWallJump(ButtonType.Right);
        if (!jumpw && !jumpd)
        {
            lastWallJumpRightFail = 0;
        }
        else RedoAllJumpFails();
    }

    public void ButtonRightUp()
    {
        buttonRightDown = false;
        if (buttonLeftDown)
        {
            activeButton = ButtonType.Left;
        }
        else activeButton = ButtonType.None;
    }

    void FixedUpdate()
    {
        if (buttonLeftDown && activeButton == ButtonType.Left)
        {
            ViewModel.Move(-1, false);
        }
        else if (buttonRightDown && activeButton == ButtonType.Right)
        {
            ViewModel.Move(1, false);
        }
    }

    void Update()
    {
        lastNormalJumpFail += Time.deltaTime;
        lastWallJumpLeftFail += Time.deltaTime;
        lastWallJumpRightFail += Time.deltaTime;

        // Retries buffered jumps every frame. With maxDeltaBefore 0.1, a press that fails just
        // before landing still jumps if TryJump succeeds within 0.1 s.
        if (lastNormalJumpFail < maxDeltaBefore && ViewModel.TryJump())
        {
            RedoAllJumpFails();
        }
        if (lastWallJumpLeftFail < maxDeltaBeforeWall && ViewModel.TryWallJump(ButtonType.Left))
        {
            RedoAllJumpFails();
        }
        if (lastWallJumpRightFail < maxDeltaBeforeWall && ViewModel.TryWallJump(ButtonType.Right))
        {
            RedoAllJumpFails();
        }
        bool twoButtons = (buttonRightDown && buttonLeftDown);
        // The color hint shows only while exactly one button is held.
        if ((buttonLeftDown && !buttonRightDown) 
            || (buttonRightDown && !buttonLeftDown))
        {
            ViewModel.ChangeColor(true, twoButtons, activeButton);
        }
        else ViewModel.ChangeColor(false, twoButtons, activeButton);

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

    void RedoAllJumpFails()
    {
        // Pushing every timer past its window stops all pending retries once a jump has succeeded.
        lastNormalJumpFail = maxDeltaBefore + 1;
        lastWallJumpLeftFail = maxDeltaBeforeWall + 1;
        lastWallJumpRightFail = maxDeltaBeforeWall + 1;
    }
}

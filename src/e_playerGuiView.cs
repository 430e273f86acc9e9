/*
 * Switches a control button's image between a normal look and an up look, on the message for its
 * own side.
 */
using UnityEngine;

using UnityEngine.UI;

public class e_playerGuiView : MonoBehaviour
{
    public Sprite normalSprite;
    public Sprite upSprite;

    public Image img;

    public ButtonType buttonType = ButtonType.Left;

    public Color normalColor = Color.white;
    public Color upColor = Color.yellow;


    void OnEnable()
    {
        // Only Left and Right subscribe; any other buttonType leaves the view unchanged.
        if (buttonType == ButtonType.Left)
        {
            Messenger.AddListener<bool>(Message.OnChangeGuiSpriteLeft, ChangeGui);
        }
        else if (buttonType == ButtonType.Right)
        {
            Messenger.AddListener<bool>(Message.OnChangeGuiSpriteRight, ChangeGui);
        }
    }

    /// <summary>
    /// Removing from the message this view did not listen to does nothing.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener<bool>(Message.OnChangeGuiSpriteLeft, ChangeGui);
        Messenger.RemoveListener<bool>(Message.OnChangeGuiSpriteRight, ChangeGui);
    }

    public void ChangeGui(bool shouldBeUp)
    {
        // Switching only from the opposite sprite makes repeated calls with the same value do
        // nothing, and an image showing neither sprite is never changed.
        if (shouldBeUp)
        {
            if (img.sprite == normalSprite)
            {
                img.sprite = upSprite;
                img.color = upColor;
            }
        }
        else
        {
            if (img.sprite == upSprite)
            {
                img.sprite = normalSprite;
                img.color = normalColor;
            }
        }
    }
}

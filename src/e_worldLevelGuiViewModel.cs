/*
 * One level button that stores its global level number and shows it as text. An outline marks
 * selection, and the image color marks completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_worldLevelGuiViewModel : MonoBehaviour
{
    public Text text;
    public int levelNr;
    public Image img;

    public Outline ol;

    public void SetLevel(int lvl)
    {
        levelNr = lvl;
        text.text = levelNr.ToString();
    }

    /// <summary>
    /// A click turns on only this outline and does not deselect other buttons.
    /// </summary>
    public void OnMyClick()
    {
        Select();
    }

    public void Deselect()
    {
        ol.enabled = false;
    }

    public void Select()
    {
        ol.enabled = true;
    }

    public void SetComplete()
    {
        img.color = GameData.completedLevelColor;
    }

    public void SetIncomplete()
    {
        img.color = GameData.buttonColor;
    }
}

/*
 * One world panel of the level picker. Initialize numbers its level buttons and colors each as
 * done or not done. It then enables them or shows the unlock button, depending on whether the
 * world is unlocked. GetFirstIncompleteAfterLastComplete picks the level to preselect.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_worldGuiViewModel : MonoBehaviour
{
    public Text text;
    int worldNr;

    public CanvasGroup cg;

    public e_worldLevelGuiViewModel[] buttons;

    public e_unlockBtnViewModel btn_unlock;

    public void Initialize(int worldNumber)
    {
        // World numbers above GameData.totalWorlds are ignored, so the panel keeps its previous
        // world.
        if(worldNumber <= GameData.totalWorlds)
        {
            text.text = "World " + worldNumber;
            worldNr = worldNumber;
            for(int i = 0; i < buttons.Length; i++)
            {
                // Button i of world w gets level i+1+(w-1)*levelsInWorld, so the first button of
                // world 2 is level 17.
                buttons[i].SetLevel(i + 1 + (worldNumber - 1) * GameData.levelsInWorld);

                buttons[i].enabled = false;
                // Every button of a locked world gets the completed color, not only its finished
                // levels.
                if(e_loadableData.levelDone[buttons[i].levelNr - 1] || worldNumber > e_loadableData.unlockedWorlds)
                {
                    buttons[i].SetComplete();
                }
                else
                {
                    buttons[i].SetIncomplete();
                }
            }
            if(worldNumber <= e_loadableData.unlockedWorlds)
            {
                EnableAll();
                btn_unlock.Deactivate();
            }
            else
            {
                DisableAll();
                btn_unlock.Activate();
            }
        }
    }

    public e_worldLevelGuiViewModel GetFirstLevel()
    {
        return buttons[0];
    }

    /// <summary>
    /// Returns the button after the highest finished one, ignoring gaps: with the first and third
    /// done, it returns the fourth. With none done it returns the first, and with the last done it
    /// returns the last.
    /// </summary>
    public e_worldLevelGuiViewModel GetFirstIncompleteAfterLastComplete()
    {
        int lastComplete = -1;
        for(int i = 0; i < buttons.Length; i++)
        {
            if(e_loadableData.levelDone[buttons[i].levelNr - 1])
            {
                lastComplete = i;
            }
        }

        if(lastComplete == -1)
        {
            return buttons[0];
        }

        if(lastComplete == buttons.Length - 1)
        {
            return buttons[buttons.Length - 1];
        }

        return buttons[lastComplete + 1];
    }

    void Start()
    {
    }

    void EnableAll()
    {
        cg.interactable = true;
    }

    void DisableAll()
    {
        cg.interactable = false;
    }

    public int GetWorldNumber()
    {
        return worldNr;
    }
}

/*
 * Drives the level-picker screen with two world panels that swap roles. The hidden panel is
 * reinitialized for the neighbouring world and slid in while the shown one slides out. It tracks
 * the selected level, sets the arrow and load buttons from the world number and selection, and
 * spends collected squares to unlock worlds, saving the counts to PlayerPrefs. Scenes load only
 * when a fade-to-opaque message returns with the matching tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_levelPickerGuiViewModel : MonoBehaviour
{
    public e_levelPickerGuiView View;

    public e_worldGuiViewModel activeWorld;
    public e_worldGuiViewModel inactiveWorld;

    /// <summary>
    /// The highlighted level button; null disables the load button and makes OnLoadLevel do
    /// nothing.
    /// </summary>
    e_worldLevelGuiViewModel selectedLevel;

    public MenuTransitioner mt;

    public Button btn_left, btn_right, btn_loadLevel, btn_backToMainMenu;

    public e_squareGuiViewModel squareVM;

    void Start()
    {
        Initialize();
    }

    void OnEnable()
    {
        Messenger.AddListener<string>(Message.OnEndFadeToOpaque, OnEndFadeToOpaque);
        Messenger.AddListener(Message.OnGuiTransitionSetStarted, OnTransitionSetStarted);
        Messenger.AddListener(Message.OnGuiTransitionSetEnded, OnTransitionSetEnded);
    }

    /// <summary>
    /// The arrows stay off while panels move, so no second swap can start mid-slide;
    /// OnTransitionSetEnded restores them.
    /// </summary>
    void OnTransitionSetStarted()
    {
        btn_left.interactable = false;
        btn_right.interactable = false;
    }

    void OnTransitionSetEnded()
    {
        CheckButtonsLeftRight();
    }

    /// <summary>
    /// Recomputes every button from scratch: left is off in world 1, right is off at
    /// GameData.totalWorlds, and load is off with no selection. In world 3 of 3 with a level
    /// selected, left and load are on and right is off.
    /// </summary>
    void CheckButtonsLeftRight()
    {
        btn_left.interactable = true;
        btn_right.interactable = true;
        btn_loadLevel.interactable = true;

        if(activeWorld.GetWorldNumber() <= 1)
        {
            btn_left.interactable = false;
        }

        if(activeWorld.GetWorldNumber() >= GameData.totalWorlds)
        {
            btn_right.interactable = false;
        }

        if(selectedLevel == null)
        {
            btn_loadLevel.interactable = false;
        }
    }

    /// <summary>
    /// The tag sent with OnStartFadeToOpaque picks the target once the screen is covered. Level 17
    /// loads the scene named Scene17.
    /// </summary>
    void OnEndFadeToOpaque(string str)
    {
       if(str == "levelLoadFade")
       { 
        if(selectedLevel != null)
        {
            Application.LoadLevel("Scene" + selectedLevel.levelNr);
        }
       }
       else if(str == "backToMenuFade")
       {
           Application.LoadLevel("MainMenu");
       }
    }

    /// <summary>
    /// Fills the hidden panel with the previous world before sliding, then swaps the references so
    /// activeWorld always names the panel on screen.
    /// </summary>
    public void OnGoLeft()
    {
        if(activeWorld.GetWorldNumber() > 1)
        {
            inactiveWorld.Initialize(activeWorld.GetWorldNumber() - 1);
            if(selectedLevel != null)
            {
                selectedLevel.Deselect();
                selectedLevel = null;
            }
            mt.MovePanelLTROut(activeWorld.GetComponent<RectTransform>());
            mt.MovePanelLTRIn(inactiveWorld.GetComponent<RectTransform>());
            // An unlocked world preselects the level after its last completed one. A locked world
            // gets no selection, which disables loading.
            if(inactiveWorld.GetWorldNumber() <= e_loadableData.unlockedWorlds)
            {
                OnSelectLevel(inactiveWorld.GetFirstIncompleteAfterLastComplete());
            }
            else
            {
                OnSelectLevel(null);
            }
            var aux = activeWorld;
            activeWorld = inactiveWorld;
            inactiveWorld = aux;
        }
    }

    /// <summary>
    /// Mirrors OnGoLeft, moving to the next world with right-to-left slides.
    /// </summary>
    public void OnGoRight()
    {
        if(activeWorld.GetWorldNumber() < GameData.totalWorlds)
        {
            inactiveWorld.Initialize(activeWorld.GetWorldNumber() + 1);
            if(selectedLevel != null)
            {
                selectedLevel.Deselect();
                selectedLevel = null;
            }
            mt.MovePanelRTLOut(activeWorld.GetComponent<RectTransform>());
            mt.MovePanelRTLIn(inactiveWorld.GetComponent<RectTransform>());
            if(inactiveWorld.GetWorldNumber() <= e_loadableData.unlockedWorlds)
            {
                OnSelectLevel(inactiveWorld.GetFirstIncompleteAfterLastComplete());
            }
            else
            {
                OnSelectLevel(null);
            }
            var aux = activeWorld;
            activeWorld = inactiveWorld;
            inactiveWorld = aux;
        }
    }

    /// <summary>
    /// Refuses when the shown world is beyond the next one to unlock, or when too few squares are
    /// collected. Otherwise it deducts the cost and saves both counts. With 20 squares and a cost
    /// of 15, 5 remain and one more world unlocks.
    /// </summary>
    public void OnTryUnlock()
    {
        if(activeWorld.GetWorldNumber() > e_loadableData.unlockedWorlds + 1)
        {
            View.PlayUnlockFailSound();
            Debug.Log("World " + (e_loadableData.unlockedWorlds + 1) + " needs to be unlocked first");
            Messenger.Broadcast<string, float>(Message.OnDisplayMessage, 
                "World " + (e_loadableData.unlockedWorlds + 1) + " needs to be unlocked first", 3);
        }
        else if(e_loadableData.numSquaresCollected < GameData.numSquaresForUnlockWorld)
        {
            View.PlayUnlockFailSound();
            Debug.Log("Collect more squares");
            Messenger.Broadcast<string, float>(Message.OnDisplayMessage,
                "Collect more squares", 3);
        }
        else
        {
            View.PlayUnlockSucceedSound();
            e_loadableData.numSquaresCollected -= GameData.numSquaresForUnlockWorld;
            PlayerPrefs.SetInt("NumberSquaresCollected", e_loadableData.numSquaresCollected);
            e_loadableData.unlockedWorlds ++;
            PlayerPrefs.SetInt("NumberUnlockedWordls", e_loadableData.unlockedWorlds);
            // Rebuilding the panel makes its buttons interactable and hides the unlock button. The
            // first level is then selected, and the arrows and square count are refreshed.
            activeWorld.Initialize(activeWorld.GetWorldNumber());
            OnSelectLevel(activeWorld.GetFirstLevel());
            CheckButtonsLeftRight();
            squareVM.ResetNumberOfSquares();
        }
    }

    /// <summary>
    /// Opens on the highest unlocked world. The chosen level is already done only when that world's
    /// last level is done. In that case the next, still locked, world is shown with no selection if
    /// it exists; otherwise the finished level stays selected.
    /// </summary>
    public void Initialize()
    {
        activeWorld.Initialize(e_loadableData.unlockedWorlds);
        e_worldLevelGuiViewModel lvl = activeWorld.GetFirstIncompleteAfterLastComplete();
        if(e_loadableData.levelDone[lvl.levelNr - 1])
        {
            if(e_loadableData.unlockedWorlds + 1 <= GameData.totalWorlds)
            {
                activeWorld.Initialize(e_loadableData.unlockedWorlds + 1);
                OnSelectLevel(null);
            }
            else
            {
                OnSelectLevel(lvl);
            }
        }
        else
        {
            OnSelectLevel(lvl);
        }
        CheckButtonsLeftRight();
        squareVM.ResetNumberOfSquares();
    }

    /// <summary>
    /// Deselects the previous selection before storing and highlighting the new one; passing null
    /// just clears it.
    /// </summary>
    public void OnSelectLevel(e_worldLevelGuiViewModel sel)
    {
        if(selectedLevel != null)
        {
            selectedLevel.Deselect();
        }

        selectedLevel = sel;

        if(selectedLevel != null)
        {
            selectedLevel.Select();
        }
    }

    //button handling
    public void OnLoadLevel()
    {
        // Only starts the fade; the scene change happens in OnEndFadeToOpaque when the fade
        // reports back with this tag.
        if(selectedLevel != null)
        {
            Messenger.Broadcast<float, string>(Message.OnStartFadeToOpaque, .1f, "levelLoadFade");
        }
    }
    //button handling
    public void OnBackToMain()
    {
        Messenger.Broadcast<float, string>(Message.OnStartFadeToOpaque, .1f, "backToMenuFade");
    }
}

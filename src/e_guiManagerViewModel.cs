/*
 * Handles the end of a level and the moves out of it. When the game-ended message arrives, it
 * works out the next level from the digits in the current scene name and records the finished
 * level in PlayerPrefs. It then slides in the end panel, locks the controller panel and pauses.
 * The next and retry actions only broadcast a fade request tagged with a name. The scene is loaded
 * later, when the fade-finished message comes back carrying that tag.
 */
using UnityEngine;
using System.Text.RegularExpressions;

using UnityEngine.UI;

public class e_guiManagerViewModel : MonoBehaviour {

    public MenuTransitioner mt;


    public CanvasGroup pnl_endCG;
    public CanvasGroup pnl_controllersCG;
    public e_gamePauserViewModel pauser;


    /// <summary>
    /// -1 means no next level has been worked out yet in this scene, which lets OnGameEnded do its
    /// work once; any call to CalculateNextLevel clears that.
    /// </summary>
    private int nextLevel = -1;

    private void OnEnable()
    {
        Messenger.AddListener<string>(Message.OnEndFadeToOpaque, OnEndFadeToOpaque);
        Messenger.AddListener(Message.OnGameEnded, OnGameEnded);
    }

    
    public void OnGameEnded()
    {
        if (nextLevel == -1)
        {
            CalculateNextLevel();
            OnLevelComplete((nextLevel - 1));
            
            mt.MovePanelUTDIn(pnl_endCG.transform as RectTransform);
            pnl_endCG.interactable = true;
            pnl_controllersCG.interactable = false;

            pauser.PauseGame();
        }
    }

    private void CalculateNextLevel()
    {
        string levelName = Application.loadedLevelName;
        // Takes the first run of digits in the scene name and adds one, so "Scene7" gives 8. With
        // no digits, TryParse leaves 0 and the result is 1.
        string word = Regex.Match(levelName, @"\d+").Value;
        int.TryParse(word, out nextLevel);
        nextLevel++;
    }

    public void OnSkipToNextLevel()
    {
        CalculateNextLevel();
        TryNextLevel();
    }

    private void OnEndFadeToOpaque(string str)
    {
        if (str == "TryNextLevelFade")
        {
            
            // Levels past the unlocked worlds go back to the level picker. For example, with 2
            // worlds unlocked and 10 levels per world, level 21 loads LevelPick.
            if (nextLevel <= e_loadableData.unlockedWorlds * GameData.levelsInWorld)
            {
                pauser.UnpauseGame();
                Application.LoadLevel("Scene" + nextLevel);
            }
            else
            {
                pauser.UnpauseGame();
                Application.LoadLevel("LevelPick");
            }
        }
        else if (str == "RetryFade")
        {
            // Skips a second load if a retry fade ends while a level is already loading.
            if (!Application.isLoadingLevel)
            {
                pauser.UnpauseGame();
                Application.LoadLevel(Application.loadedLevelName);
            }
        }

    }

    public void TryNextLevel()
    {
        Messenger.Broadcast(Message.OnStartFadeToOpaque, 0.1f, "TryNextLevelFade");
    }
    private void OnLevelComplete(int levelNum)
    {
        if (levelNum <= e_loadableData.levelDone.Length)
        {
            // levelNum is 1-based here, so level 3 sets index 2.
            e_loadableData.levelDone[levelNum - 1] = true;
            if (PlayerPrefs.HasKey("Scene" + levelNum + "State"))
            {
                int playerPrefVal = PlayerPrefs.GetInt("Scene" + levelNum + "State");
                // The collected-square count rises only the first time a level's state key is set
                // to 1, so replaying a finished level adds nothing.
                if (playerPrefVal != 1)
                {
                    PlayerPrefs.SetInt("Scene" + levelNum + "State", 1);
                    e_loadableData.numSquaresCollected++;
                    PlayerPrefs.SetInt("NumberSquaresCollected", e_loadableData.numSquaresCollected);
                }
            }
            else
            {
                PlayerPrefs.SetInt("Scene" + levelNum + "State", 1);
                e_loadableData.numSquaresCollected++;
                PlayerPrefs.SetInt("NumberSquaresCollected", e_loadableData.numSquaresCollected);
            }
        }
    }

    public void OnRetry()
    {
        Messenger.Broadcast(Message.OnStartFadeToOpaque, 0.1f, "RetryFade");
    }
}

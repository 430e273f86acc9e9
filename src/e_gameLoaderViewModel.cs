/*
 * Reads saved progress and settings from PlayerPrefs into the static e_loadableData fields, then
 * loads the MainMenu scene. Start colors the camera background and launches a coroutine that scans
 * level completion in nrRuns batches. It yields a frame after each batch and moves the slider
 * forward. Missing keys are written with defaults as they are read: level state 0, zero collected
 * squares, one unlocked world, and music and sounds on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class e_gameLoaderViewModel : MonoBehaviour {

    public Slider sl;
    public int nrRuns = 4;

    IEnumerator LoadAllDataCo()
    {

        int totalNrOfLevels = GameData.totalWorlds * GameData.levelsInWorld;
        // Integer truncation can leave levels over, so the last batch is stretched to the total.
        // For example, 10 levels in 4 runs gives 2 per round, and the batches cover 0-2, 2-4, 4-6
        // and 6-10.
        int levelsPerRound = (int)((float)totalNrOfLevels / ((float)nrRuns));

        // The array is 0-based while the saved keys are 1-based, so index i maps to
        // "Scene(i+1)State".
        e_loadableData.levelDone = new bool[GameData.totalWorlds* GameData.levelsInWorld];

        for (int n = 0; n < nrRuns; n++)
        {
            int start = levelsPerRound * n;
            int end = start + levelsPerRound;

            if (n == nrRuns - 1)
            {
                end = totalNrOfLevels;
            }

            for (int i = start; i < end; i++)
            {   

                if (!PlayerPrefs.HasKey("Scene" + (i + 1) + "State"))
                {
                    PlayerPrefs.SetInt("Scene" + (i + 1) + "State", 0);
                    e_loadableData.levelDone[i] = false;
                }
                else
                {
                    // Any nonzero stored state counts as done; only exactly 0 means not done.
                    if (PlayerPrefs.GetInt("Scene" + (i + 1) + "State") == 0)
                    {
                        e_loadableData.levelDone[i] = false;
                    }
                    else
                    {
                        e_loadableData.levelDone[i] = true;
                    }
                }




            }

            // After batch n the slider shows (n+1)/nrRuns, reaching 1 on the final batch.
            sl.value = (float)(n + 1) / (float)nrRuns;
            yield return null;

        }



        yield return null;


        if(PlayerPrefs.HasKey("NumberSquaresCollected"))
        {
            e_loadableData.numSquaresCollected = PlayerPrefs.GetInt("NumberSquaresCollected");
        }
        else
        {
            PlayerPrefs.SetInt("NumberSquaresCollected", 0);
            e_loadableData.numSquaresCollected = 0;
        }


        if (PlayerPrefs.HasKey("NumberUnlockedWordls"))
        {
            e_loadableData.unlockedWorlds = PlayerPrefs.GetInt("NumberUnlockedWordls");
        }
        else
        {
            PlayerPrefs.SetInt("NumberUnlockedWordls", 1);
            e_loadableData.unlockedWorlds = 1;
        }


        if (PlayerPrefs.HasKey("Music"))
        {
            int isMusic = PlayerPrefs.GetInt("Music"); //0 - false, 1 - true
            if (isMusic == 0)
            {
                e_loadableData.music = false;
            }
            else
            {
                e_loadableData.music = true;
            }
        }
        else
        {
            PlayerPrefs.SetInt("Music", 1);
            e_loadableData.music = true;
        }
        if (PlayerPrefs.HasKey("Sounds"))
        {
            int isSound = PlayerPrefs.GetInt("Sounds"); //0 - false, 1 - true
            if (isSound == 0)
            {
                e_loadableData.sounds = false;
            }
            else
            {
                e_loadableData.sounds = true;
            }
        }
        else
        {
            PlayerPrefs.SetInt("Sounds", 1);
            e_loadableData.sounds = true;
        }


        // The scene switch comes only after every preference has been read, so the menu sees
        // filled data.
        Application.LoadLevel("MainMenu");

    }


    private void LoadAllData()
    {
        StartCoroutine(LoadAllDataCo());
    }

	// Use this for initialization
	void Start () {

        Camera.main.backgroundColor = GameData.menuBackgroudColor;
        LoadAllData();
	}


}

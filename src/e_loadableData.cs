/*
 * Holds static progress and settings shared across scenes, filled by the game loader.
 */
using UnityEngine;

public static class e_loadableData {

    public static bool[] levelDone;
    public static int numSquaresCollected;
    public static bool sounds = true;
    public static bool music = true;
    public static bool record = true;
    public static int unlockedWorlds = 1;

}

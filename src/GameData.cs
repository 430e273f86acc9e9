/*
 * Shared static values for the grid square size, the color palette used by views, and progression
 * counts for worlds, levels and unlock cost.
 */
using UnityEngine;

public static class GameData
{
    public static float squareWidth = 0.32f;

    public static Color regularWallColor = new Color(.1289f, .6835f, .7109f);
    public static Color backgroudColor = new Color(.0038f, .1328f, .1484f);
    public static Color playerColor = new Color(.1289f, .6835f, .7109f);
    public static Color spikeColor = new Color(.6562f, .9218f, .9335f);

    /// <summary>
    /// Static initializers run in textual order, so this alias must stay below backgroudColor or it
    /// would get the default color.
    /// </summary>
    public static Color buttonColor = backgroudColor;
    public static Color menuBackgroudColor = new Color(.0989f, .6535f, .6809f);

    public static Color completedLevelColor = new Color(.1538f, .2828f, .2984f);

    public static Color platformPathColor = new Color(.082f, .2109f, .2344f);

    public static Color movingOnCollisionWallColor = spikeColor;
    public static float movingPlatformColorDelta = .8f;

    /// <summary>
    /// World w starts at level (w-1)*levelsInWorld+1, so world 3 starts at level 33.
    /// </summary>
    public static int totalWorlds = 3;
    public static int levelsInWorld = 16;

    public static int numSquaresForUnlockWorld = 15;

    public static Color tutorialPlayerColor = new Color(.0289f, .5835f, .6109f);
    public static Color tutorialBackgroundColor = Color.white;
    public static Color tutorialWallColor = new Color(.2289f, .7835f, .8109f);

}

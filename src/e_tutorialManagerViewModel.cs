/*
 * On start, recolors the assigned background, player and ground sprites with the tutorial colors
 * from GameData.
 */
using UnityEngine;

public class e_tutorialManagerViewModel : MonoBehaviour {

    public SpriteRenderer[] grounds;
    public SpriteRenderer player;
    public SpriteRenderer[] backgrounds;
    // Use this for initialization
    void Start()
    {

        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].color = GameData.tutorialBackgroundColor;
        }
        player.color = GameData.tutorialPlayerColor;
        for (int i = 0; i < grounds.Length; i++)
        {
            grounds[i].color = GameData.tutorialWallColor;
        }

    }
}

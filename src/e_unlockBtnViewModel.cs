/*
 * Unlock button labelled with the square cost. Activate and Deactivate show or fully hide it
 * through its CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class e_unlockBtnViewModel : MonoBehaviour
{

    public Image btn;
    public CanvasGroup cg;
    public Text text;

    void Start()
    {
        btn.color = GameData.buttonColor;
        text.text = "UNLOCK - " + GameData.numSquaresForUnlockWorld + "x";
    }

    public void Activate()
    {
        cg.interactable = true;
        cg.alpha = 1;
        cg.blocksRaycasts = true;
    }

    public void Deactivate()
    {
        // Alpha 0 alone would still catch clicks, so raycast blocking and interaction are turned
        // off too.
        cg.interactable = false;
        cg.alpha = 0;
        cg.blocksRaycasts = false;
    }
}

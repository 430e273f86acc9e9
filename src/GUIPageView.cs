using UnityEngine;

public class GUIPageView : MonoBehaviour
{
    public GameObject[] GUIElements;

    // Used to activate all elements from the GUIElements array
    public void OnActivate()
    {
        // Every entry must be set. An empty array does nothing.
        for(int i = 0; i < GUIElements.Length; i++)
        {
            GUIElements[i].SetActive(true);
        }
    }

    // Used to deactivate all GUI elements
    public void OnDeactivate()
    {
        for(int i = 0; i < GUIElements.Length; i++)
        {
            GUIElements[i].SetActive(false);
        }
    }
}

/*
 * On Android only, shows the device's unique identifier in a UI text at startup.
 */
using UnityEngine;
using UnityEngine.UI;



public class e_deviceIdTest : MonoBehaviour
{
    public Text text;

	// Use this for initialization
    void Start()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            text.text = SystemInfo.deviceUniqueIdentifier;
        }
    }
}

/*
 * Button handler that opens a fixed web address in the browser.
 */
using UnityEngine;

public class e_creditsPanelManagerViewModel : MonoBehaviour
{

    public void OnLinkPressed()
    {
        Application.OpenURL("http://twitter.com/SampleGameDev");
    }
}

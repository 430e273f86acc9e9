/*
 * Shows a broadcast message by sliding this panel down, waiting the given seconds, then sliding it
 * back up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class e_messagePanelManagerViewModel : MonoBehaviour
{
   
    public MenuTransitioner mt;
    public Text text;

    void OnEnable()
    {
        Messenger.AddListener<string, float>(Message.OnDisplayMessage, OnStartTransition);
    }

    void OnStartTransition(string message, float displayTime)
    {
        text.text = message;
        // Stopping the running coroutine first lets a new message restart the timer, so an older
        // one cannot slide the panel out early. Both calls use the string name so they match.
        StopCoroutine("DisplayMessageCo");
        StartCoroutine("DisplayMessageCo", displayTime);
    }

    IEnumerator DisplayMessageCo(float displayTime)
    {
        mt.MovePanelUTDIn(transform as RectTransform);
        yield return new WaitForSeconds(displayTime);
        mt.MovePanelDTUOut(transform as RectTransform);
    }
}

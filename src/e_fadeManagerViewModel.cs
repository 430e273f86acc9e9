using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The screen fader. It takes a full-screen image to opaque or transparent over the given time,
/// then broadcasts the matching end message with the same tag.
/// </summary>
public class e_fadeManagerViewModel : MonoBehaviour
{
    public Image img;

    /// <summary>
    /// Counts the fades started; a running fade stops as soon as a newer one has begun.
    /// </summary>
    int fadeNr = 0;

    void OnEnable()
    {
        Messenger.AddListener<float, string>(Message.OnStartFadeToOpaque, OnStartFadeToOpaque);
        Messenger.AddListener<float, string>(Message.OnStartFadeToTransparent, OnStartFadeToTransparent);
    }

    void OnStartFadeToOpaque(float time, string tag)
    {
        fadeNr++;
        StartCoroutine(FadeCo(fadeNr, 1f, time, Message.OnEndFadeToOpaque, tag));
    }

    void OnStartFadeToTransparent(float time, string tag)
    {
        fadeNr++;
        StartCoroutine(FadeCo(fadeNr, 0f, time, Message.OnEndFadeToTransparent, tag));
    }

    IEnumerator FadeCo(int nr, float targetAlpha, float time, Message endMessage, string tag)
    {
        float startAlpha = img.color.a;
        float delta = 0;

        while (delta < time)
        {
            yield return null;
            if (nr != fadeNr)
            {
                yield break;
            }
            // Unscaled time, so the pause panel's back button still fades while timeScale is 0.
            delta += Time.unscaledDeltaTime;
            SetAlpha(Mathf.Lerp(startAlpha, targetAlpha, delta / time));
        }

        SetAlpha(targetAlpha);
        Messenger.Broadcast<string>(endMessage, tag);
    }

    void SetAlpha(float alpha)
    {
        Color c = img.color;
        c.a = alpha;
        img.color = c;
    }
}

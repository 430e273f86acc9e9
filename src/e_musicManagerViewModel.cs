/*
 * Keeps one music player alive across scene loads. The first instance persists, later copies
 * destroy their own objects in Start, and the static calls act on the kept instance and do nothing
 * before one exists.
 */
using UnityEngine;

public class e_musicManagerViewModel : MonoBehaviour {

    public AudioSource audioSource;
    private static e_musicManagerViewModel instance = null;

    void Start() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
        } else if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void OnLevelWasLoaded() {
        // Music stops in the GameLoader scene and resumes in any other scene when
        // e_loadableData.music is set.
        if (Application.loadedLevelName == "GameLoader") {
            if (audioSource.isPlaying) {
                audioSource.Stop();
            }
        } else {
            if (!audioSource.isPlaying && e_loadableData.music) {
                audioSource.Play();
            }
        }
    }

    void OnDestroy() {
        
    }

    public static void PlayMusic () {
        if (instance != null && e_loadableData.music) {
            instance.audioSource.Play();
        }
    }

    public static void StopMusic () {
        if (instance != null) {
            instance.audioSource.Stop();
        }
    }

}

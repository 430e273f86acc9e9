using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Toggles edit e_loadableData at once. PlayerPrefs is only written when OnCheckSaveNewOptions
/// runs.
/// </summary>
public class e_optionsPanelManagerViewModel : MonoBehaviour
{
    public Toggle tgl_music, tgl_sounds, tgl_record;

    bool valueChanged;

    // Use this for initialization
    void Start()
    {
        // Setting isOn to a different value fires onValueChanged, which can call the handlers
        // below and set valueChanged.
        tgl_music.isOn = e_loadableData.music;
        tgl_sounds.isOn = e_loadableData.sounds;
        tgl_record.isOn = e_loadableData.record;
    }

    public void OnSoundValueChanged()
    {
        e_loadableData.sounds = tgl_sounds.isOn;
        valueChanged = true;
    }

    public void OnMusicValueChanged()
    {
        e_loadableData.music = tgl_music.isOn;
        if(tgl_music.isOn)
        {
            // Music starts or stops right away, before anything is saved.
            e_musicManagerViewModel.PlayMusic();
        }
        else
        {
            e_musicManagerViewModel.StopMusic();
        }
        valueChanged = true;
    }

    public void OnRecordValueChanged()
    {
        e_loadableData.record = tgl_record.isOn;
        valueChanged = true;
    }

    public void OnCheckSaveNewOptions()
    {
        // Writes only when a toggle changed since the last save. Music and Sounds are each stored as 1
        // or 0; the record flag is not saved, and the loader reads no key for it.
        if(valueChanged)
        {
            //save changes
            if(e_loadableData.music)
            {
                PlayerPrefs.SetInt("Music", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Music", 0);
            }

            if(e_loadableData.sounds)
            {
                PlayerPrefs.SetInt("Sounds", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Sounds", 0);
            }

            valueChanged = false;
        }
    }

    void ChangeOrientation(bool right)
    {
    }

}

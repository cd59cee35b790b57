/*
 * Backs a settings screen. It highlights the chosen control button from PlayerPrefs, loads and
 * saves the two volume sliders, stores control and language choices, and reapplies localized text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControlSelection : MonoBehaviour
{

    public Button[] Controls;
    public Slider[] VolumeControls;
    public void PrepareControlScene() 
    {
        int length = Controls.Length;
        int selectedID = PlayerPrefs.GetInt("ControlSelection");

        for(int i = 0; i < length; i++)
        {
            Controls[i].image.color = Color.white;
        }

        // The stored id, 0 if unset, must be a valid index into Controls.
        Controls[selectedID].image.color = Color.green;

        VolumeControls[0].value = PlayerPrefs.GetFloat("MenuVolume");
        VolumeControls[1].value = PlayerPrefs.GetFloat("FXVolume");

    }
    public void SelectControl()
    {
        int length = Controls.Length;
        int selectedID = PlayerPrefs.GetInt("ControlSelection");

        for (int i = 0; i < length; i++)
        {
            Controls[i].image.color = Color.white;
        }

        Controls[selectedID].image.color = Color.green;
    }
    public void SelectController(int id)
    {
        // This only writes the preference; the highlight changes only when SelectControl runs
        // afterward.
        PlayerPrefs.SetInt("ControlSelection", id);
    }
    public void SelectLanguage(string lang)
    {
        PlayerPrefs.SetString("Language", lang);
    }
    public void BackToMenu()
    {
        Application.LoadLevel("MenuScreen");
    }
    public void ApplyControlSelection()
    {
        // Only objects tagged MenuString are refreshed, and each needs a LocalizeText component.
        GameObject[] texts = GameObject.FindGameObjectsWithTag("MenuString");

        for(int i = 0; i < texts.Length; i++)
        {
            texts[i].GetComponent<LocalizeText>().ApplyNewLang();
        }
    }
    public void ApplyVolume()
    {
        PlayerPrefs.SetFloat("MenuVolume", VolumeControls[0].value);
        PlayerPrefs.SetFloat("FXVolume", VolumeControls[1].value);

        // Both volumes are saved before the SoundManager is notified.
        SoundManager.instance.ChangeAudioClipsVolume();
    }
}

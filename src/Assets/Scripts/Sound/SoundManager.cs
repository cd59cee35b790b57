/*
 * Keeps one sound manager that plays menu sound effects as one-shot clips at its position, all at
 * a shared effects volume. Its own AudioSource carries menu sound at a separate volume. Both
 * volumes are read from PlayerPrefs only when ChangeAudioClipsVolume is called.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    
    public static SoundManager instance=null;

    private enum Sound { MenuClick, CarSelection, Loading }

    public AudioClip MenuClick, SelectionSound,CarSelection,Loading,UpgradeButton,BuySound;
    /// <summary>
    /// Starts at 0, so effect clips play silent until ChangeAudioClipsVolume has read FXVolume; a
    /// missing key also reads as 0.
    /// </summary>
    private float _volume;
    private AudioSource _menuSound;

	// Use this for initialization
	void Awake () 
	{
        if (instance == null)
        {
            instance = this;
        }
        else if(instance!=this)
        {
            Destroy(gameObject);
        }
        // Runs even on a duplicate that is about to be destroyed, because Destroy takes effect at
        // the end of the frame.
        _menuSound = GetComponent<AudioSource>();

	}
    public void PlayMenuClick()
    {
        AudioSource.PlayClipAtPoint(MenuClick,transform.position,_volume);
    }

    public void PlayCarSelection()
    {
        AudioSource.PlayClipAtPoint(CarSelection, transform.position,_volume);
    }

    public void PlayLoading()
    {
        AudioSource.PlayClipAtPoint(Loading,transform.position,_volume);
    }

    public void PlaySelectionSound()
    {
        AudioSource.PlayClipAtPoint(SelectionSound, transform.position,_volume);
    }
    public void PlayUpgradeSound()
    {
        AudioSource.PlayClipAtPoint(UpgradeButton, transform.position,_volume);
    }

    public void ChangeAudioClipsVolume()
    {
        _volume = PlayerPrefs.GetFloat("FXVolume");
        _menuSound.volume = PlayerPrefs.GetFloat("MenuVolume");
        // Restarts the menu source from the beginning so the new volume is heard.
        _menuSound.Play();
    }

    public void PlayBuySound()
    {
        AudioSource.PlayClipAtPoint(BuySound, transform.position,_volume);
    }

    public void StoreSound()
    {
        StartCoroutine(PlayStoreSound());
    }

    IEnumerator PlayStoreSound()
    {
        PlaySelectionSound();
        yield return new WaitForSeconds(0.1f);
    }
}

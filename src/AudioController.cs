/*
 * Plays the game's sound effects and switches a siren on and off through one shared instance. Some
 * effects play on assigned AudioSources, others as one-shot clips at this object's position. Brake
 * sounds are held back by a flag that a coroutine resets after five seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AudioController : MonoBehaviour {

	public enum Sounds
	{
		MiniCrash,
		BigCrash,
		GameOverMenuOpen,
		Gearbox,
		Collect,
		GamePlayMusic,
		GameOverMenuMusic,
		MainMenuMusic,
		SettingsMenuMusic,
		AmbulanceUpgradeScreenMusic,
		AmbulanceMotorSound,
		SplashScreenMusic,
		MainMenuButtonClick
	};
	/// <summary>
	/// Set by the first instance to Awake; any later copy destroys its GameObject.
	/// </summary>
	public static AudioController instance;

	public AudioClip CrashSound;
	public AudioSource CheckpointSound;
	public AudioClip AccidentSound;
	public AudioSource LevelUpSound;
	public AudioClip BrakeSound;
	public AudioSource Siren;
	public AudioSource AccidentSource;
	public Image SirenImage;
	public AudioClip CountDown;

	private bool _sirenIsPlay;
	/// <summary>
	/// False during the 5-second cooldown after a brake clip, so calls in that window play nothing.
	/// </summary>
	private bool _isBrakeable = true;

	void Awake(){
		if (instance == null)
			instance = this;
		else
			Destroy(this.gameObject);
	}

	public void PlayCrashSound(){
		AccidentSource.Play();
	}

	public void PlayCheckpoint(){
		CheckpointSound.Play();
	}

	public void PlayAfterAccident () {
		AudioSource.PlayClipAtPoint(AccidentSound, transform.position);
	}

	public void PlayLevelUpSound(){
		LevelUpSound.Play();
	}

	public void PlayBrakeSound(){
		StartCoroutine (PlayBrakeSoundOnce ());
	}	

	public void PlayCountdownSound(){
		AudioSource.PlayClipAtPoint(CountDown,transform.position);
	}

	IEnumerator PlayBrakeSoundOnce(){

		// Calls at 0s and 3s play one clip; a call at 6s plays again.
		if(_isBrakeable){
			AudioSource.PlayClipAtPoint(BrakeSound, transform.position);
			_isBrakeable = false;
			yield return new WaitForSeconds(5f);
			_isBrakeable = true;
		}

	}

	/// <summary>
	/// _sirenIsPlay starts false, so the first call starts the siren and turns the image red.
	/// </summary>
	public void SirenOnOf()
	{
		if(_sirenIsPlay)
		{
			Siren.Stop();
			_sirenIsPlay = false;
			SirenImage.color = Color.white;
		}
		else
		{
			Siren.Play();
			_sirenIsPlay = true;
			SirenImage.color = Color.red;
		}

	}
}

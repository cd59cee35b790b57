/*
 * Plays splash music and shows an image and an ambulance while the image scales up for three
 * seconds, then loads MenuScreen asynchronously with a loading object shown. Both the timer and a
 * button call Next, so the flag lets only the first call start the load and its sound.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {


    public GameObject FirstImage, Ambulance, StartingWarning;
    public AudioClip Music, StartButtonSound;
    public GameObject NextButton;

    private bool _isPressedLoading;
    private AsyncOperation _async;
    public GameObject LoadingObject;

	void Awake()
    {
        // Keeps the screen awake during the splash.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _isPressedLoading = false;
        NextButton.SetActive(false);
        FirstImage.SetActive(false);
        Ambulance.SetActive(false);
        AudioSource.PlayClipAtPoint(Music, transform.position);
        LoadingObject.SetActive(false);
        StartCoroutine("FinishSplash",3f);
    }

    IEnumerator Warning()
    {
        CanvasGroup script = StartingWarning.GetComponent<CanvasGroup>();
        
        yield return new WaitForSeconds(2f);
        // After a two-second wait, 100 steps of 0.01 raise the alpha by 1 in total over about a
        // second, and then the button appears.
        for (int i = 0; i < 100; i++)
        {
            script.alpha += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        NextButton.SetActive(true);


    }

    public void Next()
    {
        if (!_isPressedLoading)
        {
            StartCoroutine("LoadScene", "MenuScreen");
            AudioSource.PlayClipAtPoint(StartButtonSound, transform.position);
            _isPressedLoading = true;
        }
    }

    IEnumerator FinishSplash(float second)
    {
        FirstImage.SetActive(true);
        Ambulance.SetActive(true);
        iTween.ScaleTo(FirstImage.gameObject, new Vector3(3f, 3f, 3f), 3f);
        yield return new WaitForSeconds(second);

        Next();
    }

    IEnumerator LoadScene(string Level)
    {
        LoadingObject.SetActive(true);
        _async = Application.LoadLevelAsync(Level);
        // Yielding the operation resumes the coroutine once loading finishes; nothing follows.
        yield return _async;

        
    }
}

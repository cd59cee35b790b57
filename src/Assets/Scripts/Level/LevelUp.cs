/*
 * Tracks a run's experience and the stored level during play. Start keeps one instance, saves the
 * checkpoint count at the start and shows the level and fill from Soomla balances.
 * IncreaseExperience works out the run's experience from checkpoints passed since the start, the
 * score and the remaining mini-crash credit, then reports it and lights stars. AddExperience adds
 * that value to the stored total and reports it, and CheckLevelUp raises the level as far as the
 * limits allow and plays the level-up sign. DecreaseMiniCrashSuccess lowers the multiplier between
 * these calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using GooglePlayGames;

public class LevelUp : MonoBehaviour {

    public static LevelUp instance;

    public Image LevelUPImage;
    public Slider ExperienceBarSlider;
    public Text LevelText, ExNowText, ExNextText, ExperienceText, MiniCrashText, CheckpointText,InGameText;
    public Image LevelFillImage;

    /// <summary>
    /// Several methods share both fields: ShowLevelInfoInGame and CheckLevelUp overwrite exp with
    /// the stored total, while IncreaseExperience sets it to the run's experience that
    /// AddExperience adds.
    /// </summary>
    private int lvl, exp;

    public int[] LevelUpLimit;

    public CanvasGroup[] StarAlphas;
    /// <summary>
    /// _miniCrashSuccess is a multiplier that starts at 10 and never drops below 1;
    /// _startCheckPoint is the checkpoint count saved when the scene starts.
    /// </summary>
    private int _miniCrashSuccess, _startCheckPoint;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        _miniCrashSuccess = 10;
        _startCheckPoint = PlayerPrefs.GetInt("CheckPointCount");

        ShowLevelInfoInGame();
    }

    void ShowLevelInfoInGame()
    {
        lvl = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level);
        exp = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience);

        InGameText.text = "" + lvl;
        LevelFillImage.fillAmount = (float)exp / LevelUpLimit[lvl];
    }
    /// <summary>
    /// Recursive: each time stored experience exceeds the limit for a stored level below 20, it
    /// adds one level and calls itself, so several levels can be gained at once. The recursion ends
    /// at level 20 or when experience no longer exceeds the limit, and that final call draws the
    /// panel.
    /// </summary>
    void CheckLevelUp()
    {
       
        lvl = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level);
        exp = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience);

        if (lvl < 20)
        {
            if (exp > LevelUpLimit[lvl])
            {
                Soomla.Store.VirtualCurrencyStorage.Add(RemoteStorageAsset.Level, 1);
                CheckLevelUp();

                // Runs after the recursive call, so the field lvl already holds the final level,
                // and each level gained starts a coroutine that shows that level.
                StartCoroutine("LevelUpSign", lvl);

            }
            else
            {
                LevelText.text = "" + lvl;
                ExNextText.text = "" + LevelUpLimit[lvl];
                ExNowText.text = "" + exp;
                ExperienceBarSlider.value = (float)exp / LevelUpLimit[lvl];
            }
        }
        else
        {
            LevelText.text = "" + lvl;
            ExNextText.text = "" + LevelUpLimit[lvl];
            ExNowText.text = "" + exp;
            ExperienceBarSlider.value = (float)exp / LevelUpLimit[lvl];
        }
    }

    IEnumerator LevelUpSign(int lvl)
    {
        AudioController.instance.PlayLevelUpSound();

        LevelText.text = "" + lvl;
        ExNextText.text = "" + LevelUpLimit[lvl];
        ExNowText.text = "" + exp;
        ExperienceBarSlider.value = (float)exp / LevelUpLimit[lvl];

        // Ten pulses of 0.4 seconds each take about four seconds; each ScaleTo is given one
        // second, but the next one begins after 0.2 seconds.
        for(int i = 0; i < 10; i++)
        {
            iTween.ScaleTo(LevelUPImage.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1f);
            yield return new WaitForSeconds(0.2f);
            iTween.ScaleTo(LevelUPImage.gameObject, new Vector3(1f, 1f, 1f), 1f);
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void IncreaseExperience(int score)
    {
        int diff = PlayerPrefs.GetInt("CheckPointCount") - _startCheckPoint;
        // Integer division drops the last digit, so a score of 257 gives k = 25. With 3
        // checkpoints passed and no mini crashes, exp = 3 * 25 * 10 = 750, which lights one star.
        // A score under 10 or no new checkpoints gives 0.
        int k = (score / 10);
        exp = diff * k * _miniCrashSuccess;

        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(exp, "LEADERBOARD_ID_RUN_EXPERIENCE", (bool success) =>
            {

            });
        }

        string sexp = LocalizationManager.instance.GetWord("Experience");
        string sMinicrash = LocalizationManager.instance.GetWord("MiniCrash");
        string sCheckPointCount = LocalizationManager.instance.GetWord("CheckpointCount");

        ExperienceText.text = sexp + " : " + exp;
        CheckpointText.text = sCheckPointCount + " : " + diff;
        // Shows the mini-crash count, which stops at 9 because the multiplier never drops below 1.
        MiniCrashText.text = sMinicrash + " : " + (10 - _miniCrashSuccess);

        // Star bands: below 1000 gives one star, 1000–4999 two, 5000–14999 three, 15000–29999
        // four, and 30000 or more five.
        if (exp < 1000)
        {
            StarLight(1);
        }
        else if (exp >= 1000 && exp < 5000)
        {
            StarLight(2);
        }
        else if (exp >= 5000 && exp < 15000)
        {
            StarLight(3);
        }
        else if (exp >= 15000 && exp < 30000)
        {

            StarLight(4);
        }
        else if (exp >= 30000)
        {

            StarLight(5);
        }
    }

    void StarLight(int starCount)
    {
        // Dims every star before lighting the first starCount, so StarAlphas needs at least five
        // entries for the top band.
        for(int i = 0; i < StarAlphas.Length; i++)
        {
            StarAlphas[i].alpha = 0.1f;
        }

        for(int i = 0; i < starCount; i++)
        {
            StarAlphas[i].alpha = 1;
        }
    }

    public void AddExperience()
    {
        // Adds whatever exp holds, so IncreaseExperience must run first to put the run's value
        // there.
        Soomla.Store.VirtualCurrencyStorage.Add(RemoteStorageAsset.Experience, exp);

        int newExp = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience);
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(newExp, "LEADERBOARD_ID_TOTAL_EXPERIENCE", (bool success) =>
            {

            });

        }
        


        CheckLevelUp();
    }

    public void DecreaseMiniCrashSuccess()
    {
        // The floor of 1 keeps the experience product from reaching zero through crashes.
        if (_miniCrashSuccess > 1)
            _miniCrashSuccess--;
    }
}

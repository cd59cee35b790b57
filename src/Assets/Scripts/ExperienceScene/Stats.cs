/*
 * Shows the player's stored level, experience, play and checkpoint counts, total drive time and
 * gold when the experience screen starts. Level, experience, time and gold come from Soomla
 * virtual currency balances, and the two counts come from PlayerPrefs. After filling the texts and
 * the bar, it unlocks Play Games achievements for level thresholds reached. If experience exceeds
 * the current level's limit, it raises the stored level by one and redraws the panel for the new
 * level.
 */
using UnityEngine;
using Soomla.Store;
using GooglePlayGames;
using UnityEngine.UI;

using GooglePlayGames.BasicApi;


public class Stats : MonoBehaviour
{
    const string LEVEL_FIVE_ACHIEVEMENT = "ACHIEVEMENT_ID_LEVEL_FIVE";
    const string LEVEL_TEN_ACHIVEMENT = "ACHIEVEMENT_ID_LEVEL_TEN";
    const string LEVEL_TWENTY_ACHIVEMENT = "ACHIEVEMENT_ID_LEVEL_TWENTY";

    public Slider ExperienceBar;
    public Text ExperienceNowText, ExperienceEndText, CheckPointCountText, PlayCountText, TotalDriveTimeText, TotalGoldText, LevelText, LevelNumberText;

    /// <summary>
    /// Indexed directly by level. A level-19 player who levels up reads index 20, so the array
    /// needs at least 21 entries once levels reach 20.
    /// </summary>
    public int[] LevelUpLimits;

    public void Start()
    {
        PrepareExpScene();
    }

    public void PrepareExpScene() // Load ExperienceScene Data
    {
        int lvl = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level);
        int exp = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience);
        int playCount = PlayerPrefs.GetInt("PlayCount");
        int checkPointCount = PlayerPrefs.GetInt("CheckPointCount");
        int totalTime = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.TotalPlayTime);
        int totalGold = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.TotalGold);

        ExperienceNowText.text = "" + exp;
        ExperienceEndText.text = "" + LevelUpLimits[lvl];
        PlayCountText.text = "" + playCount;
        CheckPointCountText.text = "" + checkPointCount;
        TotalDriveTimeText.text = "" + totalTime;
        TotalGoldText.text = "" + totalGold;
        LevelText.text = LocalizationManager.instance.GetWord("Level");
        LevelNumberText.text = "" + lvl;

        // The float cast avoids integer division; for example, 300 exp against a limit of 1200
        // gives 0.25.
        ExperienceBar.value = (float)exp / LevelUpLimits[lvl];

        CheckLevelUp(lvl, exp);
    }
    private void CheckLevelUp(int lvltemp, int exptemp)
    {
        // The thresholds are strict, so level 5 or above unlocks the first achievement. These
        // checks run on every call, even for achievements already unlocked.
        if(lvltemp > 4)
        {
            Achivements.instance.UnlockAchievement(LEVEL_FIVE_ACHIEVEMENT);
        }

        if(lvltemp > 9)
        {
            Achivements.instance.UnlockAchievement(LEVEL_TEN_ACHIVEMENT);
        }

        if(lvltemp > 19)
        {
            Achivements.instance.UnlockAchievement(LEVEL_TWENTY_ACHIVEMENT);
        }


        // Only one level is added per call and experience is not reduced, so a player far past
        // several limits climbs one level each time the scene is prepared.
        if (lvltemp < 20 && exptemp > LevelUpLimits[lvltemp])
        {
            Soomla.Store.VirtualCurrencyStorage.Add(RemoteStorageAsset.Level, 1);
            int newLevel = Soomla.Store.VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level);

            ExperienceEndText.text = "" + LevelUpLimits[newLevel];
            ExperienceNowText.text = "" + exptemp;

            ExperienceBar.value = (float)exptemp / LevelUpLimits[newLevel];

            LevelText.text = LocalizationManager.instance.GetWord("Level");
            LevelNumberText.text = "" + newLevel;

        }
    }
}

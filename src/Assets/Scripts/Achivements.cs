/*
 * Keeps one shared Achivements through the static instance: the first Awake stores itself and any
 * later one destroys its own object. IncreaseCheckPoint adds one to a PlayerPrefs counter.
 * UnlockAchievement reports 100 percent progress through Social and logs whether the report
 * succeeded.
 */
using UnityEngine;

public class Achivements : MonoBehaviour
{
    public static Achivements instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// IncreaseCheckPoint() counts a passed checkpoint.
    /// </summary>
    public void IncreaseCheckPoint()
    {
        PlayerPrefs.SetInt("CheckPointCount", PlayerPrefs.GetInt("CheckPointCount") + 1);
    }

    /// <summary>
    /// UnlockAchievement(string) reports the achievement as unlocked.
    /// </summary>
    public void UnlockAchievement(string id)
    {
        Social.ReportProgress(id, 100.0f, (bool success) =>
        {
            Debug.Log("Achievement " + id + (success ? " unlocked" : " not reported"));
        });
    }
}

/*
 * Blinks one indicator lamp of a traffic car three times, 0.2 seconds on and 0.2 off, so one call
 * lasts 1.2 seconds. Any positive direction picks LeftSignal; zero or a negative direction picks
 * RightSignal.
 */
using System.Collections;
using UnityEngine;

public class AiSignals : MonoBehaviour
{
    public GameObject LeftSignal;
    public GameObject RightSignal;

    /// <summary>
    /// SignalCoroutine(int) blinks the indicator on that side: 1 left, -1 right.
    /// </summary>
    IEnumerator SignalCoroutine(int direction)
    {
        GameObject signal = direction > 0 ? LeftSignal : RightSignal;

        for (int i = 0; i < 3; i++)
        {
            signal.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            signal.SetActive(false);
            yield return new WaitForSeconds(0.2f);
        }
    }
}

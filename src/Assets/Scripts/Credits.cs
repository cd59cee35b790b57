/*
 * Drives the credits panel: showing it fills a localized credits text, scrolls it upward and
 * cross-fades the credits group in while the buttons and controls fade out, and hiding reverses
 * the fade. Show and Hide each stop the other by name before running, so a click during a fade
 * interrupts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Credits : MonoBehaviour

{
    public GameObject CreditsPanel;
    public Text CreditsText;
    public CanvasGroup CreditsCanvasGroup;
    public CanvasGroup ControlsCanvasGroup;
    public GameObject CreditsButton;
    public GameObject ApplyButton;
    public GameObject CreditsTextLastPos;
    /// <summary>
    /// Recorded in Start so each scroll restarts from the text's designed position.
    /// </summary>
    private Vector3 _creditsTextStartPos;
    void Start()
    {
        CreditsPanel.SetActive(false);
        _creditsTextStartPos = CreditsText.transform.position;
    }
    public void PrepareCredits()
    {
        // Each line pairs a fixed name with a word looked up through LocalizationManager, so the
        // text follows the current language; lines after the first begin with a newline.
        string DevelopmentManager = "Alex Doe - " + LocalizationManager.instance.GetWord("DevelopmentManager") + ", " + LocalizationManager.instance.GetWord("Design");
        string Monetize = "\nSam Roe - " + LocalizationManager.instance.GetWord("Monetize");
        string LeadDeveloper = "\nChris Poe - " + LocalizationManager.instance.GetWord("LeadDeveloper");
        string VisualArtist = "\nJamie Lake - " + LocalizationManager.instance.GetWord("VisualArtist");
        string VisualArtist1 = "\nRobin Fields - " + LocalizationManager.instance.GetWord("VisualArtist");
        string Tester = "\nTaylor Stone - " + LocalizationManager.instance.GetWord("Tester");
        CreditsText.text = DevelopmentManager + Monetize + LeadDeveloper + VisualArtist + VisualArtist1 + Tester;
        StartCoroutine("SlidingText");
    }
    IEnumerator SlidingText()
    {
        Transform creditsTransform = CreditsText.transform;
        creditsTransform.position = _creditsTextStartPos;

        while (true)
        {
            // Moves 1.2 units along the text's local up per step; the loop ends once the text
            // passes the world y of CreditsTextLastPos.
            creditsTransform.Translate(Vector3.up * 1.2f);

            if(creditsTransform.position.y > CreditsTextLastPos.transform.position.y)
            {
                break;
            }
            yield return new WaitForSeconds(0.00001f);
        }
    }
    public void ShowCredits()
    {
        StartCoroutine("Show");
    }
    IEnumerator Show()
    {
        StopCoroutine("Hide");
        PrepareCredits();
        CanvasGroup creditsScript = CreditsButton.GetComponent<CanvasGroup>();
        CanvasGroup applyScript = ApplyButton.GetComponent<CanvasGroup>();
        CreditsPanel.SetActive(true);
        // 100 steps of 0.03 total 3.0, well beyond the 0 to 1 alpha range, so the fade reaches its
        // end well before the loop finishes.
        for (int i = 0; i < 100; i++)
        {
            creditsScript.alpha -= 0.03f;
            applyScript.alpha -= 0.03f;
            CreditsCanvasGroup.alpha += 0.03f;
            ControlsCanvasGroup.alpha -= 0.03f;
            yield return new WaitForSeconds(0.0001f);
        }
        // The buttons are deactivated after they have faded out; Hide reactivates them before
        // fading them back in.
        ApplyButton.SetActive(false);
        CreditsButton.SetActive(false);
    } 
    public void HideCredits()
    {
        StartCoroutine("Hide");
    }
    IEnumerator Hide()
    {
        StopCoroutine("Show");
        CanvasGroup creditsScript = CreditsButton.GetComponent<CanvasGroup>();
        CanvasGroup applyScript = ApplyButton.GetComponent<CanvasGroup>();
        CreditsButton.SetActive(true);
        ApplyButton.SetActive(true);
        for (int i = 0; i < 100; i++)
        {
            creditsScript.alpha += 0.03f;
            applyScript.alpha += 0.03f;
            CreditsCanvasGroup.alpha -= 0.03f;
            ControlsCanvasGroup.alpha += 0.03f;
            yield return new WaitForSeconds(0.0001f);
        }

        // The panel is turned off after the credits group has faded out, matching the hidden state
        // set in Start.
        CreditsPanel.SetActive(false);
    }
}

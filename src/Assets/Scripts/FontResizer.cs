/*
 * Scales UI text sizes by screen density: each text group has a reference size at 96 dpi,
 * multiplied by the ratio of the screen's dpi to 96 and truncated to an int. Menu and in-game
 * sizes are applied separately through the shared singleton instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontResizer : MonoBehaviour
{
    private const float MAIN_MENU_REFERENCE = 14f;
    private const float PICK_AMBULANCE_REFERENCE = 10f;
    private const float CONTROL_TEXT_REFERENCE = 11f;
    private const float SOUND_TEXT_REFERENCE = 11f;
    private const float TRAFFIC_BEHAVIOUR_INFO_REFERENCE = 13f;
    private const float REFERENCE_DPI = 96f;
    private const float TEXT_SIZE_REFERENCE = 10f;

    public static FontResizer instance;
    public Text[] MenuTexts;
    public Text[] PickAmbulanceTexts;
    public Text[] ControlTexts;
    public Text[] TrafficBehaviorTexts;
    private float _mainMenuTextSize;
    private float _controlTextSize;
    private float _pickAmbulanceTextSize;
    private float _soundTextSize;
    private float _trafficBehaviourTextSize;
    private float _inGameFontSize;
    public Text[] InGameTexts;
    private float _screenDpi;

    public void Awake()
    {
        // The first instance becomes the singleton; a later copy destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // Screen.dpi reports 0 when the density is unknown; falling back to the reference makes
        // the ratio 1, so the reference sizes are used unchanged.
        _screenDpi = Screen.dpi > 0 ? Screen.dpi : REFERENCE_DPI;
    }


    public void ChangeMenuFontSize()
    {
        // At 144 dpi the menu size is 14 * 144 / 96 = 21; at 120 dpi the control size 11 * 1.25 =
        // 13.75 is cast down to 13.
        _mainMenuTextSize = MAIN_MENU_REFERENCE * _screenDpi / REFERENCE_DPI;
        _pickAmbulanceTextSize = PICK_AMBULANCE_REFERENCE * _screenDpi / REFERENCE_DPI;
        _controlTextSize = CONTROL_TEXT_REFERENCE * _screenDpi / REFERENCE_DPI;
        _trafficBehaviourTextSize = TRAFFIC_BEHAVIOUR_INFO_REFERENCE * _screenDpi / REFERENCE_DPI;

        for (int i = 0; i < MenuTexts.Length; i++)
        {
            MenuTexts[i].fontSize = (int)_mainMenuTextSize;
        }

        for(int i = 0; i<PickAmbulanceTexts.Length; i++)
        {
            PickAmbulanceTexts[i].fontSize = (int)_pickAmbulanceTextSize;
        }

        for (int i = 0; i < ControlTexts.Length; i++)
        {
            ControlTexts[i].fontSize = (int)_controlTextSize;
        }
        for(int i = 0; i < TrafficBehaviorTexts.Length; i++)
        {
            TrafficBehaviorTexts[i].fontSize = (int)_trafficBehaviourTextSize;
        }
    }

    public void ChangeInGameFontSize()
    {
        _inGameFontSize = TEXT_SIZE_REFERENCE * _screenDpi / REFERENCE_DPI;

        for (int i = 0; i < InGameTexts.Length; i++)
        {
            InGameTexts[i].fontSize = (int)_inGameFontSize;
        }

    }
}

/*
 * Fills a Text or TextMesh component with the LocalizationManager word for a key, in Start and
 * again through ApplyNewLang or ChangeTrafficSensivityText. For traffic text the key is the
 * TrafficSensivityLevels entry picked by the saved SensivitySelection preference; otherwise it is
 * Name. Start must run first, since it caches the component the other methods write to.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
	public string Name;
	Text _text;
	TextMesh _textMesh;
	Localization _localization;
	public string[] TrafficSensivityLevels;
	public bool IsTextMesh;
	public bool IsTrafficText;

	//Menuitems
	public MenuItems MenuItemStrings;

	public enum MenuItems
	{
		Start = 0,
		Garage = 1,
		WatchVideo = 2,
		TiltControl = 3,
		GamePadControl = 4,
		Yes = 5,
		Continue = 6,
		CityRoad = 7,
		SnowyRoad = 8,
		Ridgeway = 9,
		MainMenu = 10,
		Exit = 11,
		Speed = 12,
		Acceleration = 13,
		Brake = 14,
		Play = 15,
		Loading = 16,
		LeaderBoard = 17,
		Quests = 18,
		Achivements = 19,
		No = 20,
		AreYouSure = 21,
		Next = 22,
		Back = 23,
		SpeedText = 24,
		AccelerationText = 25,
		BrakeText = 26,
		Quit = 27,
		Resume = 28,
		Restart = 29,
		Store = 30,
		ControlSelection = 31,
		LanguageSelection = 32
	}

	void Start ()
	{
		if (IsTextMesh) {
			_textMesh = GetComponent<TextMesh> ();
			_textMesh.text = LocalizationManager.instance.GetWord (Name);
		}
		else if(IsTrafficText) {
			// Overwriting Name means later ApplyNewLang calls translate the selected level too.
			Name =TrafficSensivityLevels[PlayerPrefs.GetInt("SensivitySelection")];
			_text = GetComponent<Text> ();
			_text.text = LocalizationManager.instance.GetWord (Name);
		}
		else {
			_text = GetComponent<Text> ();
			_text.text = LocalizationManager.instance.GetWord (Name);
		}
	}

	public void ApplyNewLang ()
	{
		if (IsTextMesh)
			_textMesh.text = LocalizationManager.instance.GetWord (Name);
		else
			_text.text = LocalizationManager.instance.GetWord (Name);
	}

	public void ChangeTrafficSensivityText ()
	{
		// Reads the preference again so a changed selection shows, writing through the Text cached
		// in Start.
		Name =TrafficSensivityLevels[PlayerPrefs.GetInt("SensivitySelection")];
		_text.text = LocalizationManager.instance.GetWord (Name);
	}

}

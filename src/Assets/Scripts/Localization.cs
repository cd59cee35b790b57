/*
 * Awake reads an array of Language entries from a JSON text asset. GetLocalString returns a menu
 * string by id from the language chosen by the saved preference.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;
public class Localization : MonoBehaviour
{
    private enum Languages
    {
        Turkish,
        English,
        German,
        French,
        Russian,
        Portuguese,
        Spanish

    };

	public TextAsset LanguageFile;
	private List<Language> _languages;
	
	void Awake ()
	{

        _languages = new List<Language>(JsonReader.Deserialize<Language[]>(LanguageFile.text));
	}
	
	public string GetLocalString (int menuId)
	{
		// The "Language" preference is used as a list index, and a missing key gives 0, the first
		// language.
		return _languages[PlayerPrefs.GetInt("Language")].menu.MenuStrings [menuId];
	}
	public class Language
	{
        public int LanguageId;		
		public Menu menu;
		
		public Language ()
		{
						menu = new Menu ();
		}
	}
	
	public class Menu
	{
				public List<string> MenuStrings;
				public Menu ()
		{
						MenuStrings = new List<string> ();			
		}
	}

}

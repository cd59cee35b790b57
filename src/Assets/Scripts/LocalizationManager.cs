/*
 * Loads a word table for each language from an XML text asset and serves lookups by key. Awake
 * sets the static instance, stores "TR" as the language preference if none is saved, and builds
 * one dictionary for each entry in tags. Each dictionary maps the Key attribute to the Word
 * attribute of the elements under Data that carry that tag name. ApplyNewSettings rereads the
 * stored preference and rebuilds the tables. SetLang only writes the preference, so the active
 * language changes only after ApplyNewSettings runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class LocalizationManager : MonoBehaviour {

    public string[] tags;
    public static LocalizationManager instance = null;
    public TextAsset languageFile;

    private string lang;
    /// <summary>
    /// The setter writes to PlayerPrefs as well as to the field, which keeps the two in step.
    /// </summary>
    private string Lang
    {
        get { return lang; }
        set { PlayerPrefs.SetString("Language", value);
            lang = value;
            }
    }

    public string GetLang()
    {
        return lang;
    }

    public void SetLang(string lan)
    {
        PlayerPrefs.SetString("Language", lan);
    }

    private Dictionary<string, Dictionary<string, string>> languages;
    private XmlDocument xmlDoc = new XmlDocument();
    private XmlReader reader;


	void Awake()
	{
        instance = this;

        if (PlayerPrefs.GetString("Language") == string.Empty)
        {
            PlayerPrefs.SetString("Language", "TR");
        }

        Lang = PlayerPrefs.GetString("Language");

    	languages = new Dictionary<string, Dictionary<string, string>>();
    	reader = XmlReader.Create(new StringReader(languageFile.text));
    	xmlDoc.Load(reader);

    	for (int j = 0; j < tags.Length; j++) 
    	{
    		languages.Add(tags[j], new Dictionary<string, string>());
            XmlNodeList nodeList = xmlDoc["Data"].GetElementsByTagName(tags[j]);
    		for (int i = 0; i < nodeList.Count; i++) 
    		{
    			languages[tags[j]].Add(nodeList[i].Attributes["Key"].Value, nodeList[i].Attributes["Word"].Value);
    		}
    	}
    	
    }

    public void ApplyNewSettings()
    {

        Lang = PlayerPrefs.GetString("Language");

        languages = new Dictionary<string, Dictionary<string, string>>();
        reader = XmlReader.Create(new StringReader(languageFile.text));
        xmlDoc.Load(reader);

        for (int j = 0; j < tags.Length; j++)
        {
            languages.Add(tags[j], new Dictionary<string, string>());
            XmlNodeList nodeList = xmlDoc["Data"].GetElementsByTagName(tags[j]);
            for (int i = 0; i < nodeList.Count; i++)
            {
                languages[tags[j]].Add(nodeList[i].Attributes["Key"].Value, nodeList[i].Attributes["Word"].Value);
            }
        }
    }

    public string GetWord(string lan, string key)
    {
        return languages[lan][key];
    }

    public string GetWord(string key)
    {
        // Uses the language read in Awake or in the last ApplyNewSettings call; an unknown key
        // throws KeyNotFoundException.
        return languages[lang][key];
    }

}

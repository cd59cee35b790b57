/*
 * Editor tool for recording car layouts as patterns: Save reads the pattern list from Patterns.txt
 * under the data path and captures the x and z position of each active object tagged "car".
 * SavePattern then replaces any pattern with the same id and rewrites the file sorted by id.
 * LoadPattern reads patterns from the assigned TextAsset rather than from that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class EditorWin : MonoBehaviour
{
    public int patternId;
    public TextAsset TextAssetT;

    public void bubble_sort(int[] array)
    {
    }

    [Serializable]
    public class Pattern : IComparable<Pattern>
    {
        public int PatternId;
        public List<PatternTransform> PatternTransforms;

        public Pattern()
        {

            PatternTransforms = new List<PatternTransform>();
        }


        public int CompareTo(Pattern other)
        {
            // Equivalent to PatternId.CompareTo(other.PatternId), so List.Sort orders patterns by
            // ascending id.
            return other.PatternId.CompareTo(PatternId)*-1;
        }
    }

    [Serializable]
    public class PatternTransform
    {
        public float X;
        public float Z;
    }

    public void Save(int id)
    {
        
        List<Pattern> tempPatterns = new List<Pattern>(JsonReader.Deserialize<Pattern[]>(File.ReadAllText(Application.dataPath + "/Patterns.txt")));
        var tempPattern = new Pattern {PatternId = id};

        GameObject[] spots = GameObject.FindGameObjectsWithTag("car");
        int i, j;
        // Bubble sort of the spots by descending z, so transforms are stored from the car farthest
        // forward backwards; z values 5, 20, 10 end as 20, 10, 5.
        for (i = 0; i < spots.Length - 1; i++)
        {
            for (j = 1; j < (spots.Length) - i; j++)
            {
                if (spots[j].transform.position.z > spots[j-1].transform.position.z)
                {
                    GameObject temp = spots[j - 1];
                    spots[j - 1] = spots[j];
                    spots[j] = temp;
                }
            }
        }



        for (int k = 0; k < spots.Length; k++)
        {
            tempPattern.PatternTransforms.Add(new PatternTransform{X = spots[k].transform.position.x, Z = spots[k].transform.position.z });
        }
       
        
        
        Debug.Log(JsonWriter.Serialize(tempPattern));

        SavePattern(tempPatterns, tempPattern);

    }

    public void Awake()
    {
        LoadDataFromLocal();

    }

    public void LoadDataFromLocal()
    {
        
    }

    public void SaveDataToLocal()
    {

        PlayerPrefs.SetInt("level", 10);
        PlayerPrefs.SetInt("coins", 10);
    }

    public void SavePattern(List<Pattern> patterns, Pattern pattern)
    {
        // The file is emptied first, then the whole updated list is written back below.
        File.WriteAllText(Application.dataPath + "/Patterns.txt", string.Empty);


        // A pattern with the same id is replaced rather than duplicated, and Sort keeps the file
        // ordered by id.
        Pattern saved = patterns.Find(item => item.PatternId == pattern.PatternId);
        if (saved != null)
        {
            patterns.Remove(saved);
        }

        patterns.Add(pattern);
        patterns.Sort();
        File.WriteAllText(Application.dataPath + "/Patterns.txt", JsonWriter.Serialize(patterns));
    }


    public void LoadPattern(int PatternId)
    {
        var allPatterns = new List<Pattern>(JsonReader.Deserialize<Pattern[]>(TextAssetT.text));
        var pattern = allPatterns.Find(item => item.PatternId == PatternId);


    }
}

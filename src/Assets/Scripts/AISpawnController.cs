/*
 * Owns a pool of 20 traffic cars and the lane patterns they spawn in. Awake loads the patterns
 * from JSON, creates the pool inactive, then places as many cars as the first pattern holds onto
 * AICoordinates with fixed speeds. Each retired car reports through ResetCarPositions. Once every
 * placed car has reported, the next pattern is applied and the cars respawn half a second later.
 * ChangePattern draws later patterns from ranges that shift upward as rounds pass.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;

public class AISpawnController : MonoBehaviour 
{
	public List<GameObject> ArtificalIntelligences;
	public List<Transform> AICoordinates;
	public TextAsset TransformPatternText;

	private List<GameObject> _cars;
	private List<EditorWin.Pattern> _transformPatterns;
	private GameManager _gameManager;
	private int _carCount;
	private int _resetPositionLimit;
	private int _patternSpecifier;
	/// <summary>
	/// Byte counter, so SetResetPCount() wraps to 0 after 255.
	/// </summary>
	private byte _resetPositionProblemCount;
	private int _howManyPatterns;

	private float[] _speeds;
	private int _carCaountForStart;

	private int _levelDificultyCounter;

	public byte GetResetPCount()
	{
		return _resetPositionProblemCount;
	}

	public void SetResetPCount()
	{
		_resetPositionProblemCount++;
	}

	public void SetResetPCount(byte b)
	{
		_resetPositionProblemCount = b;
	}

	void Awake()
	{
		_carCaountForStart = 20 ;
		_speeds = new float[_carCaountForStart];
		
		for (int i = 0; i < _carCaountForStart ; i++) 
		{
			// Integer Random.Range excludes its maximum, so this is always i + 5. Speeds run from
			// 5 to 24, and car i later gets _speeds[19 - i]; for example, car 0 gets 24.
			_speeds[i] = Random.Range(i,i+1) + 5;
		}

		_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		_cars = new List<GameObject>();
		_resetPositionLimit = 0;
		_patternSpecifier = 0;
		_levelDificultyCounter = 0;
		InitPatterns();
		PlaceModels();
	}

	void InitPatterns()
	{
		_transformPatterns = new List<EditorWin.Pattern>(JsonReader.Deserialize<EditorWin.Pattern[]>(TransformPatternText.text));
		// AICoordinates must hold at least as many transforms as any pattern places.
		_carCount = _transformPatterns[0].PatternTransforms.Count;
		_howManyPatterns = _transformPatterns.Count;

		for (int i = 0; i < _carCount; i++) 
		{
			AICoordinates[i].localPosition = new Vector3(_transformPatterns[_patternSpecifier].PatternTransforms[i].X,0f,_transformPatterns[_patternSpecifier].PatternTransforms[i].Z);
		}
	}

	void PlaceModels()
	{
        for (int i = 0; i < _carCaountForStart; i++)
        {
            int carSpecifier = Random.Range(0, ArtificalIntelligences.Count);

			// Every car starts inactive at the origin; only the first _carCount are placed below,
			// and the rest wait as spares.
			_cars.Add(Instantiate(ArtificalIntelligences[carSpecifier], new Vector3(0, 0, 0), Quaternion.identity));
			
			_cars[i].GetComponent<AIController>().SetCarId(i);
			_cars[i].SetActive(false);

        }

		// making them active after all of them instantiated
		for (int i = 0; i < _carCount ;i++) 
		{
			_cars[i].SetActive(true);
			_cars[i].transform.position = new Vector3(AICoordinates[i].position.x , 0 , AICoordinates[i].position.z);
        	_cars[i].GetComponent<AIController>().Reset();
			_cars[i].GetComponent<AIController>().SetSpeed(_speeds[_carCaountForStart-1-i]);

		}

		_patternSpecifier+=1;

		// With the counter at zero, this applies pattern 1 to AICoordinates and leaves
		// _patternSpecifier at 0, which is the value stored in PlayerPrefs.
		ChangePattern (_patternSpecifier);

		PlayerPrefs.SetInt ("pattern", _patternSpecifier);

		transform.position += new Vector3(0,0,35);
    }

	public void ActiveAI(int index)
	{
		_cars[index].SetActive(true);
	}

	public void DeActiveAI(int index)
	{
		_cars[index].SetActive(false);
	}

	public void DeactiveAllAIs()
	{
		for (int i = 0; i < _cars.Count; i++) 
		{
			_cars[i].SetActive (false);
		}

	}

	/// <summary>
	/// Restarts the round from the pattern stored in PlayerPrefs. Each car moves to its coordinate
	/// before that coordinate is rewritten, so cars take the previous positions and the stored
	/// pattern applies at the next placement.
	/// </summary>
	public void ForceResetPositions()
	{
		_resetPositionLimit = 0;

		_carCount = _transformPatterns [PlayerPrefs.GetInt("pattern")].PatternTransforms.Count;

		for (int i = 0; i < _carCount; i++)
		{
	
			_cars[i].SetActive(true);
			_cars[i].transform.position = new Vector3(AICoordinates[i].localPosition.x , 0 , AICoordinates[i].position.z);
        	_cars[i].GetComponent<AIController>().Reset();
			AICoordinates[i].localPosition = new Vector3 (_transformPatterns[PlayerPrefs.GetInt("pattern")].PatternTransforms [i].X, 0f, _transformPatterns[PlayerPrefs.GetInt("pattern")].PatternTransforms[i].Z);
		}

		SetResetPCount(0);

	}

	/// <summary>
	/// Called once per retired car. When the count reaches _carCount, the next pattern is applied
	/// and WaitAndAdd respawns the cars. The check list is cleared now and again 0.5 s later in
	/// WaitAndReset.
	/// </summary>
	public void ResetCarPositions()
	{
		_resetPositionLimit++;
		if(_resetPositionLimit==_carCount)
		{
			ChangePattern(_patternSpecifier);
			StartCoroutine("WaitAndAdd");
			_resetPositionLimit = 0;
			SetResetPCount(0);

			_gameManager.ResetCheckList();
			StartCoroutine("WaitAndReset");
		}
	}

    IEnumerator WaitAndAdd()
    {
        yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < _carCount; i++)
		{
			
			_cars[i].SetActive(true);
			// x comes from the coordinate's local position and z from its world position.
			_cars[i].transform.position = new Vector3(AICoordinates[i].localPosition.x , 0 , AICoordinates[i].position.z);
			_cars[i].transform.localEulerAngles = new Vector3(0,0,0);
        	_cars[i].GetComponent<AIController>().Reset();
			_cars[i].GetComponent<AIController>().SetSpeed(_speeds[_carCaountForStart-1-i]);
		}
    }

    IEnumerator CheckpointEndAdd()
    {
		ChangePattern(_patternSpecifier);

		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < _carCount; i++)
		{
			
			_cars[i].SetActive(true);
			// Same as WaitAndAdd, but 50 units back in z and with the pattern applied before the
			// wait.
			_cars[i].transform.position = new Vector3(AICoordinates[i].localPosition.x , 0 , AICoordinates[i].position.z-50);
			_cars[i].transform.localEulerAngles = new Vector3(0,0,0);
        	_cars[i].GetComponent<AIController>().Reset();
			_cars[i].GetComponent<AIController>().SetSpeed(_speeds[_carCaountForStart-1-i]);
		}
    }

    IEnumerator WaitAndReset()
	{
		yield return new WaitForSeconds(0.5f);

		_gameManager.ResetCheckList();
	}

	/// <summary>
	/// Applies a pattern to AICoordinates, then picks the next index from _levelDificultyCounter.
	/// Round 1 gives 0 and round 2 gives 1. Rounds 3 to 8 give a random 2 to 31, rounds 9 to 18 a
	/// random 33 to 87, and later rounds 89 to 156. An index past the loaded count falls back to 0.
	/// </summary>
	public void ChangePattern(int patternSpecifier)
	{
		// The count comes from the field while positions come from the argument; callers pass the
		// field, so both refer to the same pattern.
		_carCount = _transformPatterns [ _patternSpecifier ].PatternTransforms.Count;
		for (int i = 0; i < _carCount; i++) 
		{
			AICoordinates[i].localPosition = new Vector3 (_transformPatterns [ patternSpecifier ].PatternTransforms [ i ].X,0f,_transformPatterns[ patternSpecifier].PatternTransforms[ i ].Z);
		}

		_patternSpecifier += 1;
		_levelDificultyCounter += 1;

		if(_levelDificultyCounter == 1)
		{
			_patternSpecifier = 0;
		}
		else if(_levelDificultyCounter == 2)
		{
			_patternSpecifier = 1;
		}
		else if(_levelDificultyCounter <= 8)
		{
			_patternSpecifier = Random.Range(2,32);
		}
		else if(_levelDificultyCounter <= 18)
		{
			_patternSpecifier = Random.Range(33,88);
		}
		else{_patternSpecifier = Random.Range(89,157);}

    	if (_patternSpecifier > _howManyPatterns - 1)
        {
            _patternSpecifier = 0;
        }

	}

	/// <summary>
	/// Resyncs the car count with the current pattern and clears the report counter.
	/// </summary>
	public void ResetCarCount()
	{
		_carCount = _transformPatterns[_patternSpecifier].PatternTransforms.Count;
		_resetPositionLimit = 0;
	}
}

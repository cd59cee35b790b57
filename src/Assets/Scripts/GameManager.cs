/*
 * Runs a level of the endless road game: it recycles road segments forward, counts recycled
 * segments toward the next checkpoint road, runs a countdown that ends the game once it drops
 * below zero, and awards a growing checkpoint bonus. CheckPointController calls IncreaseBonus and
 * ResetCheckList when the ambulance enters a checkpoint. ResetCheckPointTimer restarts the
 * countdown with the next CheckpointAddTime entry, and the remaining count, bonus and road limit
 * are read by other code through the getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JsonFx.Json;
using Random = UnityEngine.Random;



public class GameManager : MonoBehaviour
{
    public AudioClip[] GamePlayMusics;
    public AudioSource CameraSoundSource;
    public CarController CarController;
    public Transform Ambulance;
    public TextAsset TransformPatternText;
    public List<GameObject> Roads;
    public List<GameObject> Cars;
    public float RoadHeight;
    public GameObject RoadPieces;
    public GameObject CarTransforms;
    /// <summary>
    /// Flags indexed by id; SetCheckList sets one, and ResetCheckList clears all of them when a
    /// checkpoint is reached.
    /// </summary>
    public bool[] CheckList;
    /// <summary>
    /// Countdown start values, consumed in order by _checkpointPointer, one per
    /// StartCheckpointTimer run.
    /// </summary>
    public int[] CheckpointAddTime;
    public GameObject TimeBar;
    public GameObject TimeBarContainer;
    public Image CircleTimer;
    public Text CircleTimerText;
    public Sprite[] CircleTimerSprites;
    public int[] CheckpointCounters;
    public GameObject DistanceMeter;
    public GameObject TimeIsUpSign;
    public bool PauseTimer;


    private float _nextDistanceContainer;
    private float _ambulanceCoordinateZ;
    private float _tempAmbulanceDistance;
    private float _tempNextDistanceContainer;
    private float _roadLimitForCars;
    private Vector3 _roadStartPosition;
    private int _pointer;
    private Transform _roadPiecesTransform;
    private bool TimeupPause;
    private int _checkpointPointer;
    private int _timer;
    private int _timerBonusTmp;
    private float _decreasingAmount;
    private int _checkpointCounter;
    private int _selectedRoad;
    private int _checkPointLevel;
    private float _carLenght;
    private int _checkpointBonus;
    public TextMesh BonusText;
    public GameObject CheckPointFeedBackObj;
    public Text CheckpointText;
    private int _checkPointBonusAmount;
    private bool _isIncreasable;
    public Image CheckPointTracker;

    public int Score { get; set; }

    public void SetCheckPointLevel(int lvl)
    {
        _checkPointLevel = lvl;
    }

    public float GetRoadLimit()
    {
        return _roadLimitForCars;
    }

    public bool GetCheckList(int id)
    {
        return CheckList[id];
    }
    public void SetCheckList(int id)
    {
        CheckList[id] = true;
    }
    public void ResetCheckList()
    {
        for(int i = 0; i < CheckList.Length; i++)
        {
            CheckList[i] = false;
        }
    }

    void Awake()
    {
        StartCoroutine(FillTheBar());
        CheckPointFeedBackObj.SetActive(false);

        _checkPointBonusAmount = 1;
        _isIncreasable = true;

        BonusText.gameObject.SetActive(false);
        _checkpointBonus = 0;
        SelectGamePlayMusic();
        TimeIsUpSign.SetActive(false);
        _checkPointLevel = 0;
        _selectedRoad = PlayerPrefs.GetInt("Road");
        _checkpointCounter = 0;
        StartCoroutine("StartCheckpointTimer");
        _roadPiecesTransform = RoadPieces.transform;
        // Half the width of Road0's collider is the limit returned by GetRoadLimit; a width of 12
        // gives 6.
        _roadLimitForCars = GameObject.Find("Road0").GetComponent<BoxCollider>().size.x / 2;

        // AddRoad recycles only indices below _pointer; with 5 roads of height 100, indices 0 and
        // 1 can be picked and the first recycled road lands at z 300.
        _pointer = Roads.Count / 2;
        _roadStartPosition = new Vector3(0, 0, RoadHeight * (Roads.Count / 2));
        PauseTimer = false;
        TimeupPause = false;
    }
    void Start()
    {
        FontResizer.instance.ChangeInGameFontSize();
    }
    public int GetBonus()
    {
        return _checkpointBonus;
    }
    /// <summary>
    /// _isIncreasable blocks overlapping awards for the two seconds of the scale animation; a call
    /// in that window waits one second and awards nothing. Each award is 100 times the running
    /// count: 100, then 200, then 300.
    /// </summary>
    public IEnumerator IncreaseBonus()
    {
        if (_isIncreasable)
        {
            AudioController.instance.PlayCheckpoint();
            _isIncreasable = false;

            BonusText.text = "+" + 100 * _checkPointBonusAmount;
            _checkpointBonus += 100 * _checkPointBonusAmount;
            // The count is passed before it is incremented, so the feedback shows 1 for the first
            // checkpoint.
            StartCoroutine("CheckPointPassed", _checkPointBonusAmount);
            _checkPointBonusAmount++;
            
            BonusText.gameObject.SetActive(true);
                iTween.ScaleTo(BonusText.gameObject, new Vector3(2, 2, 1), 1);
            
            yield return new WaitForSeconds(1f);
            
            iTween.ScaleTo(BonusText.gameObject, new Vector3(1, 1, 1), 1);
            
            yield return new WaitForSeconds(1f);
            
            BonusText.gameObject.SetActive(false);

            _isIncreasable = true;
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }
        

       
                
    }

    private IEnumerator CheckPointPassed(int count)
    {
        CheckPointFeedBackObj.SetActive(true);
        CheckpointText.text = LocalizationManager.instance.GetWord("CheckCount") + " " +count;

        iTween.ScaleTo(CheckPointFeedBackObj, new Vector3(1.1f, 1.1f, 1.1f), 1);

        yield return new WaitForSeconds(1f);
        iTween.ScaleTo(CheckPointFeedBackObj, new Vector3(1f, 1f, 1f), 1);
        yield return new WaitForSeconds(1f);
        CheckPointFeedBackObj.SetActive(false);
    }
    

    void SelectGamePlayMusic()
    {
        // Scales the source's current volume by the stored menu volume; an absent key gives 0 and
        // mutes it.
        CameraSoundSource.volume = CameraSoundSource.volume * PlayerPrefs.GetFloat("MenuVolume");
    }
    public void ResetCheckPointCounter()
    {
        _checkpointCounter--;
    }
    public void ResetCheckPointTimer()
    {
        StopCoroutine("StartCheckpointTimer");
        StartCoroutine("StartCheckpointTimer");
        Achivements.instance.IncreaseCheckPoint();
    }
    public LaneCapacityControl GetLaneCapacityControl(int index)
    {
        return Roads[index].GetComponent<LaneCapacityControl>();
    }
    public void AddRoad()
    {
        // The integer Random.Range excludes its upper bound, so only indices 0 to _pointer - 1 are
        // picked.
        int roadIndex = Random.Range(0, _pointer);
        GameObject road = Roads[roadIndex];

        // Shifting later entries down one slot and putting the picked road last keeps the order:
        // picking B from A, B, C, D, E gives A, C, D, E, B.
        for (int i = roadIndex; i < Roads.Count - 1; i++)
        {
            Roads[i] = Roads[i + 1];
        }
        ActivateCheckPoint();

        Roads[Roads.Count - 1] = road;

        // The road group and the placement point both move forward one RoadHeight, and the
        // recycled road is placed at the new point.
        _roadPiecesTransform.position += new Vector3(0, 0, RoadHeight);
        _roadStartPosition += new Vector3(0, 0, RoadHeight);
        Roads[Roads.Count - 1].transform.position = _roadStartPosition;
        // MiddleRoadPointer cycles 0, 1, 2 and back to 0 with each added road.
        CarController.MiddleRoadPointer++;

        if(CarController.MiddleRoadPointer == 3)
        {
            CarController.MiddleRoadPointer = 0;
        }

    }
    private void ActivateCheckPoint()
    {
        _checkpointCounter++;

        // With a count of 3 for the current level, the fourth call passes: Roads[2] switches to
        // the selected road type, the counter restarts at 0 and the next level's count applies.
        // ResetCheckPointCounter lowers the counter, delaying this by one road.
        if (_checkpointCounter > CheckpointCounters[_checkPointLevel])
        {
            Roads[2].GetComponent<RoadActivater>().ActivateRoadType(_selectedRoad);
            _checkpointCounter = 0;

            _checkPointLevel++;
        }
    }
    public void CalculateNextDistance()
    {
        _tempAmbulanceDistance = Ambulance.position.z;
        // The span is the level's count plus one, times 300, measured from the ambulance's current
        // z; a count of 3 gives 1200.
        _nextDistanceContainer = (Mathf.Abs(CheckpointCounters[_checkPointLevel] ) + 1) * 300;
    }
    IEnumerator FillTheBar()
    {
        _nextDistanceContainer = 300 * 3;
        _tempAmbulanceDistance = 0;
        _tempNextDistanceContainer = 0;
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        while (true)
        {
            // Fill is the fraction of that span covered, so 600 of 1200 gives 0.5; before
            // CalculateNextDistance runs, the span is 900 from z 0.
            CheckPointTracker.fillAmount = (Ambulance.position.z - _tempAmbulanceDistance) / _nextDistanceContainer;

            yield return wait;
        }
    }
    public void PauseAI()
    {

        TimeupPause = true;
        
        for (int i = 0; i < Cars.Count; i++)
        {
        }
    }
    public void ResumeAI()
    {
        for(int i = 0; i < Cars.Count; i++)
        {
        }
    }
    public IEnumerator StartCheckpointTimer()
    {
        CircleTimer.sprite = CircleTimerSprites[0];
        CircleTimer.fillAmount = 1;
        // Each run takes the next entry, and the fill drops by 1 / _timer per half-second tick, so
        // it empties as the count reaches 0; an entry of 20 lasts about 10 seconds.
        _timer = CheckpointAddTime[_checkpointPointer++];
        _decreasingAmount = 1f / _timer;
        CircleTimerText.text = Convert.ToString(_timer);

        // PauseTimer is checked only between ticks; once it is set this coroutine ends, and
        // ResetCheckPointTimer starts a fresh one.
        while (!PauseTimer)
        {
            CircleTimer.fillAmount -= _decreasingAmount;
            _timer--;
            CircleTimerText.text = Convert.ToString(_timer);

            // The warning starts when the count hits 10; game over comes on the tick after the
            // display shows 0.
            if (_timer == 10)
            {
                StartCoroutine("TimerWarning");
            }

            else if (_timer < 0)
            {
                StartCoroutine("TimeIsUp");
                CarController.SetIntToTexts();
                CarController.GameOver();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);

        }

    }
    IEnumerator TimerWarning()
    {
        AudioController.instance.PlayCountdownSound();
        CircleTimer.sprite = CircleTimerSprites[1];
        for (int i = 0; i < 3; i++)
        {
            // Three pulses grow the container by 0.2 and shrink it back, two seconds each, so the
            // warning lasts about six seconds.
            iTween.ScaleTo(TimeBarContainer, TimeBarContainer.transform.localScale + new Vector3(0.2f, 0.2f, 0), 1);
            yield return new WaitForSeconds(1);
            iTween.ScaleTo(TimeBarContainer, TimeBarContainer.transform.localScale - new Vector3(0.2f, 0.2f, 0), 1);
            yield return new WaitForSeconds(1);
        }
        
    }
    public int CalculateBonusTime()
    {
       return _timer;
    }

    public float GetDecreasingAmount()
    {
        return _decreasingAmount;
    }
    public IEnumerator TimeIsUp()
    {
        for (int i = 0; i < 4; i++)
        {
            // Once PauseAI sets TimeupPause, the remaining flashes are skipped without waiting;
            // each flash is 0.3 seconds on and 0.3 off.
            if (!TimeupPause)
            {
                TimeIsUpSign.SetActive(true);
                
            yield return new WaitForSeconds(0.3f);
            TimeIsUpSign.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            
            }
        }
    }
}

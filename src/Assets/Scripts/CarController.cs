/*
 * Drives the player's ambulance in an endless-road game and keeps its run score. Awake reads
 * PlayerPrefs for the chosen model and control mode, shows that model, and derives speed, brake
 * and throttle values from purchased upgrade balances plus fixed per-model bases. Each FixedUpdate
 * reads tilt or button steering, sets lateral velocity, moves a throttle value between a floor and
 * a ceiling according to gas, brake or coasting, pushes the body forward, clamps it to the road
 * and adds to the score. Trigger contacts with cars either slow the ambulance briefly or end the
 * run; a full crash animates the camera, posts the score and opens the game-over UI, and
 * WatchVideoAndResume restores the values saved in Awake. Many coroutines write the shared pitch
 * value _tiltX, which FixedUpdate turns into body rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Soomla.Store;

public class CarController : MonoBehaviour
{
    /// <summary>
    /// Achievement IDs; their order must match the AchivementList enum, because both
    /// _achivementIdContainer and _achivementBoolContainer are indexed by its values.
    /// </summary>
    private const string FEARLESS = "YOUR_FEARLESS_ACHIEVEMENT_ID";
    private const string BRAVEHEART = "YOUR_BRAVEHEART_ACHIEVEMENT_ID";
    private const string PRODRIVER = "YOUR_PRODRIVER_ACHIEVEMENT_ID";
    private const string GOLDMINER = "YOUR_GOLDMINER_ACHIEVEMENT_ID";
    private const string GOLDDIGGER = "YOUR_GOLDDIGGER_ACHIEVEMENT_ID";
    private const string BOUNTYHUNTER = "YOUR_BOUNTYHUNTER_ACHIEVEMENT_ID";
    private const string BANKER = "YOUR_BANKER_ACHIEVEMENT_ID";

    /// <summary>
    /// The raw score is kept 400 times larger than the shown score and divided with integer
    /// division wherever it is shown, posted or paid out; for example a raw 30000 shows as 75.
    /// </summary>
    private const int _divideScore = 400;

    #region [PRIVATE_VARIABLES]
    private Rigidbody _rigidbody;
    private BoxCollider _boxCollider;
    private GameManager _gameManager;
    private float _accelerationAmount;
    /// <summary>
    /// Multiplier shared by lateral velocity and forward force; zeroing it on crash or game over
    /// stops both movements.
    /// </summary>
    private float _forwardSpeed;
    /// <summary>
    /// Snapshot of the Awake values, copied after PrepareVariables has run, that
    /// WatchVideoAndResume restores after a crash zeroed the live values.
    /// </summary>
    private float _forwardSpeedContainer;
    private float _accelerationContainer;
    /// <summary>
    /// Not a physics acceleration but a throttle level, kept between _minSpeed and _maxSpeed by
    /// FixedUpdate and multiplied into the forward force.
    /// </summary>
    private float _acceleration;
    /// <summary>
    /// Pitch, yaw factor and roll factor for the body rotation; _tiltX is added to and subtracted
    /// from by the gas, brake and gearbox coroutines.
    /// </summary>
    private float _tiltY;
    private float _tiltZ;
    private float _tiltX;
    private float _maxSpeed;
    private float _minSpeed;
    /// <summary>
    /// Largest allowed distance of the body centre from the road's centre line on x.
    /// </summary>
    private float _roadLimit;
    private Transform _ambulanceTransform;
    private bool _gasDown;
    private bool _brakeDown;
    private UIProcesses _uiProcesses;
    private bool _godMode;
    private int _score;
    /// <summary>
    /// Bonus and shown score already folded into the totals, so repeated PostScore calls add only
    /// what is new.
    /// </summary>
    private int _postedBonus;
    private int _postedScore;
    private SepiaTone _sepiaTone;
    private AISpawnController _aiSpawnController;
    private bool _isCrashed;
    private float _brakePower;
    /// <summary>
    /// Forward speed in km/h, from the z velocity in m/s times 3.6.
    /// </summary>
    private double _kph;
    /// <summary>
    /// Throttle lost per physics step while coasting; SpeedDownEffect raises it by 10 for a short
    /// time.
    /// </summary>
    private float _friction;

    /// <summary>
    /// 0 selects accelerometer steering and 1 selects button steering; any other value leaves
    /// _moveHorizontal untouched by both.
    /// </summary>
    private int _controlSelection;
    private float _moveHorizontal;
    private bool _isRight;
    private bool _isLeft;
    /// <summary>
    /// Seconds counted by Fearless while speed stays above 120 km/h.
    /// </summary>
    private int _fearlessCounter;
    /// <summary>
    /// Pitch step passed to the gas coroutines; Gearbox raises it as speed crosses each band.
    /// </summary>
    private float Ambulancegear;

    /// <summary>
    /// Achievements earned this run, one flag per AchivementList value, unlocked together by
    /// CheckAchivements.
    /// </summary>
    private bool[] _achivementBoolContainer;
    #endregion

    #region [NEW_INPUT_CONTROLLER]

    /// <summary>
    /// Accelerometer reference subtracted from each reading; it is set to zero in Awake and nowhere
    /// else here, so the raw reading is used.
    /// </summary>
    private Vector3 zeroAcc;
    private Vector3 currentAcc;
    [HideInInspector]
    public int MiddleRoadPointer;
    private float GetAxisH;

    #endregion

    #region [SPEEDS_PREFERENCES]
    /// <summary>
    /// Sized by Ambulances.Length, but PrepareVariables fills only the selected model's slot.
    /// </summary>
    private float[] _speedsPref;
    private float[] _accelerationsPref;
    private float[] _brakesPref;
    private int _selectedAmbulance;
    #endregion

    #region [SPEEDS_HANDICAPS]
    /// <summary>
    /// Base values per model, written for indices 0 to 2, so Ambulances must have at least three
    /// entries.
    /// </summary>
    private float[] _speedHandicaps;
    private float[] _accHandicaps;
    private float[] _brakeHandicaps;
    #endregion

    #region [PUBLIC_VARIABLES]
    [Header("[BRAKES_ANIMATIONS]")]
    public GameObject[] BrakeLights;
    /// <summary>
    /// Per-renderer material instances of the selected brake light, whose emission colour turns the
    /// lights on and off.
    /// </summary>
    private Renderer[] _brakesRenderer;
    private Material[] _brakeMaterials;
    public Material[] BrakeLightMaterials;

    [Header("[LIGHTS_ANIMATIONS]")]
    public GameObject[] LightsObjects;

    [Header("[TEXTS]")]
    public Text SpeedText;
    public TextMesh ScoreText;
    public TextMesh FearlessText;
    public GameObject FearlessFeedBack;
    public Text LastScore;
    public Text NormalScore;
    public Text BonusText;

    [Header("[CONTROLLER_POINTS]")]
    public List<Transform> AmbulanceContainers;

    [Header("[AMBULANCES]")]
    public GameObject[] Ambulances;
    public int AmbulanceID;

    [Header("[CAMERA_SYSTEM_COMPONENTS]")]
    public Camera Camera2;
    public Camera Camera1;
    public Vector3 StartPoint;
    public Button PauseButton;

    Vector3 _accelerationSmooth;
    Vector3 _accelerationPrevious;
    /// <summary>
    /// When true, CalculateDistance stops adding to the score.
    /// </summary>
    public bool PauseScore;
    #endregion

    [Header("[TRACK_OBJECTS_/_WHEEL_TRANSFORMS]")]
    public GameObject BrakeTrack;
    public Transform[] RightWheelTransforms;
    public Transform[] LeftWheelTransforms;

    /// <summary>
    /// Gates the brake sound and the skid-mark objects spawned by BrakeTracks.
    /// </summary>
    private bool _trackable;

    [Header("[SOUND_COMPONENTS]")]
    public AudioSource EngineSoundSource;
    public AudioClip[] EngineSounds;

    public Animator SpeedometerAnimator;

    public AudioController AudioControllerForSiren;

    #region [INITIALIZATION]
    public void ChangeTrackableCase(bool trackCase)
    {
        _trackable = trackCase;
    }

    /// <summary>
    /// Same order as AchivementList, so an enum value turned into an int picks the matching ID.
    /// </summary>
    string[] _achivementIdContainer = new string[] {
        FEARLESS,
        BRAVEHEART,
        PRODRIVER,
        GOLDMINER,
        GOLDDIGGER,
        BOUNTYHUNTER,
        BANKER
    };

    /// <summary>
    /// The order of steps matters: the flag array must exist before GoldAchivementCheck starts
    /// indexing it, _selectedAmbulance must be set before BrakeConfig indexes BrakeLights,
    /// PrepareVariables must run before the speed snapshots, and the collider must be fetched
    /// before the road limit is computed.
    /// </summary>
    void Awake()
    {
        _achivementBoolContainer = new bool[_achivementIdContainer.Length];
        FearlessFeedBack.SetActive(false);
        _trackable = true;
        // The score is restored from ScoreTemp, which PostScore writes and PostCash or ResetScore
        // clear, so an uncashed score carries over into a reloaded scene.
        _score = PlayerPrefs.GetInt("ScoreTemp");
        StartCoroutine("GoldAchivementCheck");
        ApplySoundFX();
        _selectedAmbulance = PlayerPrefs.GetInt("SelectedAmbulance");
        BrakeConfig();
        ActiveAmbulance(PlayerPrefs.GetInt("SelectedAmbulance"));
        PrepareVariables(PlayerPrefs.GetInt("SelectedAmbulance"));
        zeroAcc = Vector3.zero;
        currentAcc = Vector3.zero;
        _isLeft = false;
        _isRight = false;
        _friction = 0.05f;
        _controlSelection = PlayerPrefs.GetInt("ControlSelection");
        _isCrashed = false;
        // Undoes a 0 left by PauseAmbulance when the scene is entered again.
        Time.timeScale = 1;
        _godMode = false;
        // Scene objects are looked up by name; if one is missing, the GetComponent call throws and
        // Awake stops at that point.
        _sepiaTone = GameObject.Find("Main Camera").GetComponent<SepiaTone>();
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _uiProcesses = GameObject.Find("GameManager").GetComponent<UIProcesses>();
        _aiSpawnController = GameObject.Find("Cars").GetComponent<AISpawnController>();
        _boxCollider = GetComponent<BoxCollider>();
        _sepiaTone.enabled = false;
        _gasDown = false;
        // Road half-width 5 minus half the collider width keeps the box edge inside ±5; a collider
        // 2 wide gives a limit of 4.
        _roadLimit = 5.0f - _boxCollider.size.x / 2;
        _ambulanceTransform = transform;
        _minSpeed = 10.0f;
        // Copied here, after PrepareVariables, so a resume returns to the purchased base values.
        _forwardSpeedContainer = _forwardSpeed;
        _accelerationContainer = _acceleration;
        _maxSpeed = 50.0f;
        _tiltX = 0.0f;
        // Starting yaw and roll factors; CheckRoadLimit overwrites them every step with 0.5 and
        // 1.0, or with zeros off the road.
        _tiltY = 0.5f;
        _tiltZ = 0.9f;
        _rigidbody = GetComponent<Rigidbody>();
        _brakeDown = false;
        PauseScore = false;
        MiddleRoadPointer = 1;
        Ambulancegear = 0.02f;
    }

    #region[BRAKE_LIGHTS_CONFIG]
    /// <summary>
    /// Takes the first two child renderers of the selected brake light, so that object needs at
    /// least two; .material gives each renderer its own instance, so the colour change shows only
    /// on this car.
    /// </summary>
    private void BrakeConfig()
    {
        _brakesRenderer = BrakeLights[_selectedAmbulance].GetComponentsInChildren<Renderer>();
        _brakeMaterials = new Material[2];
        _brakeMaterials[0] = _brakesRenderer[0].material;
        _brakeMaterials[1] = _brakesRenderer[1].material;

        // Black emission is the lights-off state that BrakeUp also returns to.
        _brakeMaterials[0].SetColor("_EmissionColor", Color.black);
        _brakeMaterials[1].SetColor("_EmissionColor", Color.black);
    }
    /// <summary>
    /// Picks the engine clip by model and scales the Inspector volume by the stored FX volume; 0.8
    /// times 0.5 gives 0.4, and a missing FXVolume key reads as 0 and mutes the engine.
    /// </summary>
    void ApplySoundFX()
    {
        _selectedAmbulance = PlayerPrefs.GetInt("SelectedAmbulance");
        EngineSoundSource.clip = EngineSounds[_selectedAmbulance];
        EngineSoundSource.volume = EngineSoundSource.volume * PlayerPrefs.GetFloat("FXVolume");
        EngineSoundSource.Play();
    }
    #endregion

    /// <summary>
    /// ActiveAmbulance(int id) is for giving permission to play only one ambulance 
    /// in the game.
    /// </summary>
    /// <param name="id">It is used for identification of an ambulance.</param>
    private void ActiveAmbulance(int id)
    {
        // Hides every model and brake light first, so exactly one of each stays active;
        // BrakeLights is indexed by the same i and must be at least as long as Ambulances.
        for (int i = 0, length = Ambulances.Length; i < length; i++)
        {
            Ambulances[i].SetActive(false);
            BrakeLights[i].SetActive(false);
        }
        Ambulances[id].SetActive(true);
        BrakeLights[id].SetActive(true);
    }
    /// <summary>
    /// PrepareVariables(int id) is for using in-game player prefs,
    /// taking different speed for each ambulance and returning SHOP base values from.
    /// </summary>
    /// <param name="id">It is used for identification of selected ambulance.</param>
    private void PrepareVariables(int id)
    {
        int len = Ambulances.Length;
        _speedsPref = new float[len];
        _accelerationsPref = new float[len];
        _brakesPref = new float[len];

        // Only the selected model's upgrade balances are read; an id above 2 leaves them at 0, so
        // only the base values count.
        switch (id)
        {
            case 0:
                _speedsPref[0] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.SpeedCurrency0);
                _accelerationsPref[0] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.AccCurrency0);
                _brakesPref[0] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.BrakeCurrency0);
                break;
            case 1:
                _speedsPref[1] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.SpeedCurrency1);
                _accelerationsPref[1] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.AccCurrency1);
                _brakesPref[1] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.BrakeCurrency1);
                break;
            case 2:
                _speedsPref[2] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.SpeedCurrency2);
                _accelerationsPref[2] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.AccCurrency2);
                _brakesPref[2] = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.BrakeCurrency2);
                break;

        }

        _speedHandicaps = new float[len];
        _speedHandicaps[0] = 1500f;
        _speedHandicaps[1] = 1800f;
        _speedHandicaps[2] = 2400f;

        _accHandicaps = new float[len];
        _accHandicaps[0] = 0.1f;
        _accHandicaps[1] = 0.4f;
        _accHandicaps[2] = 0.2f;

        _brakeHandicaps = new float[len];
        _brakeHandicaps[0] = 0.6f;
        _brakeHandicaps[1] = 0.5f;
        _brakeHandicaps[2] = 0.4f;

        // Worked example for model 1 with speed 200, brake 50 and acceleration 20 bought: forward
        // speed 200+1800=2000, brake power 0.5+0.5=1.0, throttle 2+0.04=2.04, gas step
        // 0.2+0.4=0.6. A throttle of 2.04 is below the floor of 10, so the first coasting or
        // braking step lifts it to 10.
        _forwardSpeed = _speedsPref[id] + _speedHandicaps[id];
        _brakePower = _brakesPref[id] / 100 + _brakeHandicaps[id];
        _acceleration = _accelerationsPref[id] / 10 + _accHandicaps[id] / 10;
        _accelerationAmount = _accelerationsPref[id] / 100 + _accHandicaps[id];
    }

    /// <summary>
    /// GodModeOnOff() toggles god mode.
    /// </summary>

    public void GodModeOnOff()
    {
        _godMode = !_godMode;
    }
    /// <summary>
    /// GodMode() disables the collider for a short time while god mode is on.
    /// </summary>

    IEnumerator GodMode(float wait)
    {
        // Does nothing unless god mode is on; CrashEffect turns it on, so the call in
        // WatchVideoAndResume goes through.
        if (!_godMode) yield break;

        // The collider is off for four waits of wait/2, that is 2×wait seconds; resume passes 1,
        // giving two seconds without contacts.
        _boxCollider.enabled = false;
        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(wait / 2);
        }
        _boxCollider.enabled = true;
    }

    /// <summary>
    /// Above 80 km/h, a car behind (smaller z) only takes a light hit and slows the ambulance,
    /// while a car ahead ends the run. At 80 km/h or less, only a car ahead causes a small crash,
    /// and cars behind are ignored.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        //COLLIDER FOR ENEMY CONTROLLER

        if (col.gameObject.tag == "car")
        {
            if (_kph > 80f)
            {
                if (col.gameObject.transform.position.z < _ambulanceTransform.position.z)
                {
                    col.gameObject.GetComponent<AIController>().StartCoroutine("SimpleCrashEffect", 0.1f);
                    LevelUp.instance.DecreaseMiniCrashSuccess();
                    StartCoroutine("SpeedDownEffect", 0.5f);
                }
                else
                {
                    Vector3 dff = col.gameObject.transform.position - _ambulanceTransform.position;
                    Vector3 fwd = _ambulanceTransform.forward;
                    // Vector3.Angle is unsigned (0 to 180), so a car left of the centre line gets
                    // a negative angle to tell the crash effect its side.
                    float angle = Vector3.Angle(dff, fwd);
                    if (col.transform.position.x < 0f)
                    {
                        angle *= -1f;
                    }

                    col.gameObject.GetComponent<AIController>().StartCoroutine("CrashEffect", angle);
                    _sepiaTone.enabled = true;
                    StartCoroutine("CrashEffect", 0.5f);
                    // AI cars are removed two seconds later, after the crash effects have played.
                    StartCoroutine(DeactivateAI());
                }
            }
            else
            {
                if (col.gameObject.transform.position.z > _ambulanceTransform.position.z)
                {
                    col.gameObject.GetComponent<AIController>().StartCoroutine("SmallCrashEffect", 0.5f);
                    StartCoroutine("SpeedDownEffect", 0.5f);
                    LevelUp.instance.DecreaseMiniCrashSuccess();
                }
            }
        }
        else if (col.gameObject.tag == "CheckPoint")
        {
            // Passing a checkpoint sets up the next one and raises the bonus.
            _gameManager.CalculateNextDistance();
            BonusScore();
        }
    }
    /// <summary>
    /// DeactivateAI() deactivates all AI cars after the player has crashed.
    /// </summary>

    public IEnumerator DeactivateAI()
    {
        yield return new WaitForSeconds(2f);
        _aiSpawnController.DeactiveAllAIs();
    }
    /// <summary>
    /// Shake() is for shaking camera effect.
    /// </summary>

    public IEnumerator Shake()
    {
        // Both shakes start at once; the two-second wait only keeps the coroutine alive.
        iTween.ShakePosition(Camera1.gameObject, new Vector3(.3f, 0, 0), .5f);
        iTween.ShakeRotation(Camera1.gameObject, new Vector3(0, 0, 3), .5f);
        yield return new WaitForSeconds(2f);
    }
    /// <summary>
    /// SpeedDownEffect() is for decreacing speed.
    /// </summary>

    IEnumerator SpeedDownEffect(float wait)
    {
        // Raises coasting friction by 10 for wait seconds; overlapping calls add up to +20 and
        // each removes its own 10. Friction applies only when neither gas nor brake is held: a
        // coasting throttle of 50 drops 10.05 per step and reaches the floor of 10 in four steps.
        _friction += 10f;
        yield return new WaitForSeconds(wait);
        _friction -= 10f;
    }
    /// <summary>
    /// CrashEffect() is the method for decisions after crash.
    /// </summary>

    IEnumerator CrashEffect(float wait)
    {
        // Zeroing speed and throttle stops all movement, and god mode is turned on so the GodMode
        // call on resume disables the collider.
        _forwardSpeed = 0f;
        _acceleration = 0f;
        _godMode = true;
        // Several car contacts can arrive in one crash; _isCrashed lets the score be shown and
        // posted only once.
        if (!_isCrashed)
        {
            StartCoroutine("CameraCrashEffect");
            // The texts and the count-up are set up before PostScore because PostScore adds the
            // bonus to _score and moves _postedBonus. AddBonusToScore reads the bonus before its
            // first yield, so it still sees the unposted amount. Example: a shown 75 with bonus 5
            // ticks 76 to 80 while PostScore raises the raw 30000 to 32000, which shows as 80.
            BonusText.text = LocalizationManager.instance.GetWord("Bonus") + " : " + (_gameManager.GetBonus() - _postedBonus);
            NormalScore.text = LocalizationManager.instance.GetWord("Score") + " : " + _score / _divideScore;
            StartCoroutine("AddBonusToScore", _score / _divideScore);
            PostScore();
        }
        PauseScore = true;
        _isCrashed = true;
        yield return new WaitForSeconds(wait / 6);
    }
    /// <summary>
    /// SetIntToTexts() is for changing game texts after game end.
    /// </summary>
    public void SetIntToTexts()
    {
        // Same sequence as a crash, for ending the run without one.
        BonusText.text = LocalizationManager.instance.GetWord("Bonus") + " : " + (_gameManager.GetBonus() - _postedBonus);
        NormalScore.text = LocalizationManager.instance.GetWord("Score") + " : " + _score / _divideScore;
        StartCoroutine("AddBonusToScore", _score / _divideScore);
        PostScore();
    }
    /// <summary>
    /// PostCash() is the method for after-crashed processes.
    /// </summary>
    public void PostCash()
    {
        // Converts the shown score to gold and the running total, then clears ScoreTemp so the
        // next scene starts from zero.
        PlayerPrefs.SetInt("ScoreTemp", 0);
        RemoteStorageAsset.SetCoin(_score / _divideScore);
        VirtualCurrencyStorage.Add(RemoteStorageAsset.TotalGold, _score / _divideScore);
        PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + _score / _divideScore);
    }
    /// <summary>
    /// AddBonusToScore() is the method for after-crashed processes for adding bonus 
    /// to general score  total by each loop.
    /// </summary>
    IEnumerator AddBonusToScore(int tempScore)
    {
        // Counts up from the given score by the unposted bonus, one point per 0.01 s;
        // CalculateDistance stops updating ScoreText after a crash, so it does not overwrite this.
        int amount = _gameManager.GetBonus() - _postedBonus;
        for (int i = 0; i < amount; i++)
        {
            tempScore++;
            ScoreText.text = "" + tempScore;
            yield return new WaitForSeconds(.01f);
        }
    }
    /// <summary>
    /// PostScore() is the method for after-crashed processes for posting
    /// general score, updating leaderboard and adding experience to level up.
    /// </summary>

    public void PostScore()
    {
        // The bonus is multiplied by 400 into raw units, so dividing afterwards adds exactly the
        // bonus to the shown score.
        _score += (_gameManager.GetBonus() - _postedBonus) * _divideScore;
        _postedBonus = _gameManager.GetBonus();
        PlayerPrefs.SetInt("ScoreTemp", _score);
        int bestScore = PlayerPrefs.GetInt("BestScore");

        // Reports only when signed in to Play Games; the result of the report is ignored.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(_score / _divideScore, "YOUR_LEADERBOARD_ID", (bool success) =>
            {
                return;
            });
        }

        if (_score / _divideScore > bestScore)
        {
            PlayerPrefs.SetInt("BestScore", _score / _divideScore);
        }

        // Only the increase since the last post earns experience, so calling twice gives no double
        // experience.
        LevelUp.instance.IncreaseExperience(_score / _divideScore - _postedScore);
        LevelUp.instance.AddExperience();
        _postedScore = _score / _divideScore;
        LastScore.text = LocalizationManager.instance.GetWord("TotalScore") + " : " + _score / _divideScore;
    }
    /// <summary>
    /// WatchVideoAndResume() resumes the game after watching a video.
    /// </summary>

    public void WatchVideoAndResume()
    {
        // Restores the Awake snapshot, not the values held at the moment of the crash, then
        // restarts the checkpoint timer and AI, puts the ambulance in the lane picked by
        // MiddleRoadPointer, and clears all input flags so a button held during the crash does not
        // stay pressed.
        _forwardSpeed = _forwardSpeedContainer;
        _acceleration = _accelerationContainer;
        _uiProcesses.GamePlayUI();
        StartCoroutine("GodMode", 1f);
        _isCrashed = false;
        _sepiaTone.enabled = false;
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _gameManager.ResetCheckPointCounter();
        _gameManager.ResetCheckList();

        _gameManager.PauseTimer = false;
        _gameManager.StartCoroutine("StartCheckpointTimer");
        PauseScore = false;
        transform.position = AmbulanceContainers[MiddleRoadPointer].position;
        _aiSpawnController.ResetCarCount();
        _aiSpawnController.ForceResetPositions();
        _isLeft = false;
        _isRight = false;
        _gasDown = false;
        _brakeDown = false;
    }

    /// <summary>
    /// Stops movement and scoring without the crash camera or a score post.
    /// </summary>
    public void GameOver()
    {
        _sepiaTone.enabled = true;
        _forwardSpeed = 0f;
        _acceleration = 0f;
        _uiProcesses.GameOverCanvas();
        PauseScore = true;
    }
    #endregion

    /// <summary>
    /// Arrow keys do what the on-screen gas and brake buttons do; holding Up also runs the Fearless
    /// timer.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            BrakeDown();
        }
        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            BrakeUp();
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            StartCoroutine("Fearless");
            GasDown();
        }
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            // StopCoroutine by name stops every running Fearless coroutine on this component.
            StopCoroutine("Fearless");
            FearlessText.text = "";
            GasUp();
        }
    }

    public void StartFearless()
    {
        StartCoroutine("Fearless");
    }
    public void StopFearless()
    {
        StopCoroutine("Fearless");
        StartCoroutine("HideFearlessText");
    }
    /// <summary>
    /// Pulses the text down and back to the scale it had on entry, then clears it.
    /// </summary>
    IEnumerator HideFearlessText()
    {
        Vector3 fearlessTextScale = FearlessText.transform.localScale;
        iTween.ScaleTo(FearlessText.gameObject, new Vector3(0.55f, 0.55f, 0.55f), 0.2f);
        yield return new WaitForSeconds(0.2f);
        iTween.ScaleTo(FearlessText.gameObject, fearlessTextScale, 0.2f);
        yield return new WaitForSeconds(0.2f);
        FearlessText.text = "";
    }
    //FEARLESS ACHIEVEMENTS
    private enum AchivementList
    {
        /// <summary>
        /// Values 0 to 6 index both achievement arrays.
        /// </summary>
        fearless,
        braveheart,
        prodriver,
        goldminer,
        golddigger,
        bountyhunter,
        banker
    };
    /// <summary>
    /// Fearless Process || FEARLESS ACHIVEMENT
    /// </summary>
    /// <returns></returns>
    IEnumerator Fearless()
    {
        // Counts whole seconds above 120 km/h. At 30 the banner shows; after 30 the count is
        // shown; at 60, 180 and 300 an achievement is flagged. The count is kept through dips
        // between 100 and 120 km/h and resets only below 100: 40 seconds fast, 5 seconds at 110,
        // then fast again continues at 41.
        _fearlessCounter = 0;

        while (true)
        {
            while (_kph > 120d)
            {
                _fearlessCounter++;

                if (_fearlessCounter == 30)
                {
                    FearlessFeedBack.SetActive(true);
                    StartCoroutine("FearlessFeedBackCoroutine");

                }
                if (_fearlessCounter > 30)
                {
                    FearlessText.text = "" + _fearlessCounter;//FEARLESS TIMER
                }
                if (_fearlessCounter == 60)
                {
                    _achivementBoolContainer[Convert.ToInt32(AchivementList.fearless)] = true;
                }
                else if (_fearlessCounter == 180)
                {
                    _achivementBoolContainer[Convert.ToInt32(AchivementList.braveheart)] = true;
                }
                else if (_fearlessCounter == 300)
                {
                    _achivementBoolContainer[Convert.ToInt32(AchivementList.prodriver)] = true;
                }

                yield return new WaitForSeconds(1f);
            }

            if (_kph < 100d)
            {
                _fearlessCounter = 0;
            }

            // Checks the speed again every 0.1 s while below the threshold.
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// EACH ACHIVEMENTS UNLOCK FROM ACHIVEMENTLIST ENUM
    /// </summary>
    public void CheckAchivements()
    {
        // Unlocks every flagged achievement; it runs at the end of the crash camera, and flags are
        // not cleared, so a later call unlocks them again.
        for (int i = 0; i < _achivementIdContainer.Length; i++)
        {
            if (_achivementBoolContainer[i])
            {
                Achivements.instance.UnlockAchievement(_achivementIdContainer[i]);
            }
        }
    }
    /// <summary>
    /// FEARLESS COROUTINE PROCESS
    /// </summary>
    /// <returns></returns>
    IEnumerator FearlessFeedBackCoroutine()
    {
        // Starts a shrink and, after one second, starts the scale back but deactivates the object
        // at once.
        FearlessFeedBack.SetActive(true);
        iTween.ScaleTo(FearlessFeedBack, new Vector3(0.65f, 0.65f, 1), 1.5f);

        yield return new WaitForSeconds(1f);

        iTween.ScaleTo(FearlessFeedBack, new Vector3(1, 1, 1), 1.5f);
        FearlessFeedBack.SetActive(false);
    }
    /// <summary>
    /// GOLD ACHIVEMENTS
    /// </summary>
    /// <returns></returns>
    IEnumerator GoldAchivementCheck()
    {
        // Every 0.1 s, flags a gold achievement while the shown score lies inside one band of 500
        // above each threshold; bounds are strict, so 1200 sets goldminer, but exactly 1000 or
        // 1500 sets nothing.
        while (true)
        {
            if (_score / _divideScore > 1000 && _score / _divideScore < 1500)
            {
                _achivementBoolContainer[Convert.ToInt32(AchivementList.goldminer)] = true;
            }
            else if (_score / _divideScore > 5000 && _score / _divideScore < 5500)
            {
                _achivementBoolContainer[Convert.ToInt32(AchivementList.golddigger)] = true;
            }
            else if (_score / _divideScore > 10000 && _score / _divideScore < 10500)
            {
                _achivementBoolContainer[Convert.ToInt32(AchivementList.bountyhunter)] = true;
            }
            else if (_score / _divideScore > 50000 && _score / _divideScore < 50500)
            {
                _achivementBoolContainer[Convert.ToInt32(AchivementList.banker)] = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// FixedUpdate is called every fixed framerate frame, if the MonoBehaviour is enabled.
    /// </summary>
    public void FixedUpdate()
    {
        // Tilt steering: the reading is low-pass filtered with a factor of deltaTime/smooth
        // (0.02/0.3 ≈ 0.067 per step at a 0.02 s fixed step), scaled by 1.5 and clamped to ±1; a
        // steady tilt of 0.4 settles at 0.6.
        if (_controlSelection == 0)
        {
            _moveHorizontal = Input.acceleration.x;
            currentAcc = Vector3.Lerp(currentAcc, Input.acceleration - zeroAcc, Time.deltaTime / smooth);
            GetAxisH = Mathf.Clamp(currentAcc.x * sensitivityH, -1, 1);
            _moveHorizontal = GetAxisH;

        }
        _kph = _rigidbody.velocity.z * 3.6;
        Gearbox();
        SpeedText.text = System.Convert.ToString((int)_kph);
        Vector3 movement = new Vector3(_moveHorizontal, 0.0f, 0.0f);//GyroController
        // Setting the whole velocity keeps only the lateral part and clears z, so each step's
        // forward speed comes from that step's AddForce alone, if drag is ignored. With speed
        // 2000, throttle 10 and a 0.02 s step, the force gives 400 m/s², or 8 m/s (28.8 km/h).
        // Lateral: 0.3×1000×0.02 = 6 m/s.
        _rigidbody.velocity = movement * _forwardSpeed / 2 * Time.deltaTime;
        // Pitch comes from _tiltX, and yaw and roll follow the lateral velocity, so the body leans
        // into turns.
        _rigidbody.rotation = Quaternion.Euler(-_tiltX, _rigidbody.velocity.x * _tiltY, _rigidbody.velocity.x * _tiltZ);

        // Brake wins over gas, because gas counts only when the brake is not held.
        if (_gasDown && !_brakeDown)
        {
            _acceleration += _accelerationAmount;
            if (_acceleration > _maxSpeed)
            {
                _acceleration = _maxSpeed;
            }
        }
        else if (_brakeDown)
        {
            _acceleration -= _brakePower;

            if (_acceleration < _minSpeed)
            {
                _acceleration = _minSpeed;
            }
        }
        else
        {
            _acceleration -= _friction;

            if (_acceleration < _minSpeed)
            {
                _acceleration = _minSpeed;
            }
        }

        // Button steering ramps 0.03 per step up to ±0.3 and, when released, decays toward 0,
        // snapping to 0 once inside ±0.05: from 0.3 it reaches 0.06 after eight steps and 0 on the
        // ninth. It runs after the velocity is set, so it takes effect one step later.
        if (_controlSelection == 1)
        {
            if (_isLeft)
            {
                _moveHorizontal -= 0.03f;
                if (_moveHorizontal < -0.3f)
                {
                    _moveHorizontal = -0.3f;
                }
            }

            else if (_isRight)
            {
                _moveHorizontal += 0.03f;
                if (_moveHorizontal > 0.3f)
                {
                    _moveHorizontal = 0.3f;
                }
            }
            else if (_moveHorizontal > 0)
            {
                _moveHorizontal -= 0.03f;
                if (_moveHorizontal < 0.05f)
                {
                    _moveHorizontal = 0;
                }
            }
            else if (_moveHorizontal < 0)
            {
                _moveHorizontal += 0.03f;
                if (_moveHorizontal > -0.05f)
                {
                    _moveHorizontal = 0;
                }
            }
        }

        // Forward push is throttle times speed; ForceMode.Acceleration ignores mass.
        _rigidbody.AddForce(Vector3.forward * _forwardSpeed * _acceleration * Time.deltaTime, ForceMode.Acceleration);
        CheckRoadLimit();
        CalculateDistance();
    }
    /// <summary>
    /// Gearbox() || AMBULANCE ==> GEARBOX PROCESSES
    /// </summary>
    void Gearbox()
    {
        // Each gear band is 1 km/h wide, so a gear change fires on every physics step spent inside
        // a band, each starting another GearBoxEffect. Between bands the pitch and gear stay as
        // they were; below 40 the pitch returns to 0.3.
        double speed = _rigidbody.velocity.z * 3.6;

        if (speed < 40)
        {
            EngineSoundSource.pitch = 0.3f;
        }
        else if (speed > 40 && speed < 41)
        {
            Ambulancegear = 0.2f;
            StartCoroutine("GearBoxEffect", 0.1f);
            EngineSoundSource.pitch = 0.5f;
        }
        else if (speed > 70 && speed < 71)
        {
            Ambulancegear = 0.25f;
            StartCoroutine("GearBoxEffect", 0.1f);
            EngineSoundSource.pitch = 0.6f;
        }
        else if (speed > 100 && speed < 101)
        {
            Ambulancegear = 0.30f;
            StartCoroutine("GearBoxEffect", 0.1f);
            EngineSoundSource.pitch = 0.7f;
        }
        else if (speed > 130 && speed < 131)
        {
            Ambulancegear = 0.35f;
            StartCoroutine("GearBoxEffect", 0.1f);
            EngineSoundSource.pitch = 0.9f;
        }
        else if (speed > 160 && speed < 161)
        {
            Ambulancegear = 0.40f;
            StartCoroutine("GearBoxEffect", 0.1f);
            EngineSoundSource.pitch = 1.1f;
        }
        else if (speed > 190 && speed < 191)
        {
            Ambulancegear = 0.45f;
            StartCoroutine("GearBoxEffect", 0.1f);
            EngineSoundSource.pitch = 1.2f;
        }
    }
    /// <summary>
    /// GearBoxEffect(float) || AMBULANCE ==> GEARBOX PROCESSES OF ANIMATION
    /// </summary>
    /// <param name="gear"></param>
    /// <returns></returns>
    IEnumerator GearBoxEffect(float gear)
    {
        // Raises pitch by 5×gear over about 0.15 s, holds it 0.1 s, and then lowers it by the same
        // amount; Gearbox passes 0.1, a 0.5 rise.
        for (int i = 0; i < 5; i++)
        {
            _tiltX += gear;
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 5; i++)
        {
            _tiltX -= gear;
            yield return new WaitForSeconds(0.03f);
        }
    }

    /// <summary>
    /// CalculateDistance() is the method for bonus calculating.
    /// </summary>
    void CalculateDistance()
    {
        // Adds (int)kph/3 per step while the throttle is above the floor and scoring is not
        // paused: 100 km/h adds 33 raw points, about 1 shown point every 12 steps.
        if (_acceleration > _minSpeed && !PauseScore)
        {
            _score += (int)_kph / 3;
        }
        if (!_isCrashed)
        {
            ScoreText.text = "" + _score / _divideScore;
        }
    }
    /// <summary>
    /// BonusScore() is the method of mathematical calculating of bonuses.
    /// the more player got checkpoints the more bonus player get.
    /// </summary>
    void BonusScore()
    {
        _gameManager.StartCoroutine("IncreaseBonus");
    }
    /// <summary>
    /// CheckRoadLimit() is for limitating ambulance to be out of limits of screen.
    /// </summary>
    void CheckRoadLimit()
    {
        // Clamps x to the road and pins y to 0, keeping z.
        _rigidbody.position = new Vector3(Mathf.Clamp(_rigidbody.position.x, -_roadLimit, _roadLimit), 0.0f, _rigidbody.position.z);
        // Off the road, the body stops leaning and loses 0.5 throttle per step down to the floor.
        if (_ambulanceTransform.position.x > _roadLimit || _ambulanceTransform.position.x < -_roadLimit)
        {
            _tiltY = 0f;
            _tiltZ = 0f;
            _acceleration -= 0.5f;
            if (_acceleration < _minSpeed)
            {
                _acceleration = _minSpeed;
            }
        }
        else
        {
            _tiltY = 0.5f;
            _tiltZ = 1.0f;
        }
    }

    /// <summary>
    /// GasDown() is for controlling ambulance on buttons
    /// </summary>
    public void GasDown()
    {
        // The pitch bump uses the gear step Gearbox picked for the current speed.
        _gasDown = true;
        StartCoroutine("GassEffectDown", Ambulancegear);
    }
    /// <summary>
    /// GasUp() is for controlling ambulance on buttons
    /// </summary>
    public void GasUp()
    {
        _gasDown = false;
        StartCoroutine("GassEffectUp", Ambulancegear);
    }
    /// <summary>
    /// BrakeDown() is for controlling ambulance on buttons
    /// </summary>
    public void BrakeDown()
    {
        _brakeDown = true;
        StartCoroutine("BrakeEffect");
        _brakeMaterials[0].SetColor("_EmissionColor", Color.red);
        _brakeMaterials[1].SetColor("_EmissionColor", Color.red);
        StartCoroutine("BrakeTracks");
    }
    /// <summary>
    /// BrakeTracks() is a method for instantiating track objects.
    /// </summary>
    IEnumerator BrakeTracks()
    {
        // Above 70 km/h, while skid marks are allowed, spawns three pairs of marks 0.01 s apart
        // under the selected model's wheels, just above the road at y 0.01.
        if (_trackable && _kph > 70f)
        {
            AudioController.instance.PlayBrakeSound();
        }

        for (int i = 0; i < 3; i++)
        {
            if (_kph > 70 && _trackable)
            {
                Instantiate(BrakeTrack, new Vector3(LeftWheelTransforms[_selectedAmbulance].position.x, 0.01f, LeftWheelTransforms[_selectedAmbulance].position.z),
                    BrakeTrack.transform.rotation);

                Instantiate(BrakeTrack, new Vector3(RightWheelTransforms[_selectedAmbulance].position.x, 0.01f, RightWheelTransforms[_selectedAmbulance].position.z),
                    BrakeTrack.transform.rotation);
            }

            yield return new WaitForSeconds(0.01f);
        }
    }
    /// <summary>
    /// BrakeUp() is for controlling ambulance on buttons
    /// </summary>
    public void BrakeUp()
    {
        // Stopping BrakeTracks ends any skid-mark pairs that have not yet spawned.
        _brakeDown = false;

        StartCoroutine("BrakeEffectFix");

        _brakeMaterials[0].SetColor("_EmissionColor", Color.black);
        _brakeMaterials[1].SetColor("_EmissionColor", Color.black);

        StopCoroutine("BrakeTracks");
    }
    /// <summary>
    /// BrakeEffect() is for giving animation effect of the ambulance while braking.
    /// </summary>
    IEnumerator BrakeEffect()
    {
        // Pitches forward 0.4 five times, 0.04 s apart, with a limit of -2 checked after each
        // wait; from 0 it ends at -2.
        for (int i = 0; i < 5; i++)
        {
            _tiltX -= 0.4f;
            yield return new WaitForSeconds(0.04f);
            if (_tiltX < -2f)
            {
                _tiltX = -2f;
            }
        }
    }

    /// <summary>
    /// BrakeEffectFix() is for restoring the ambulance after braking.
    /// </summary>
    IEnumerator BrakeEffectFix()
    {
        // Undoes the brake pitch in the same steps, stopping at 0.
        for (int i = 0; i < 5; i++)
        {
            _tiltX += 0.4f;
            yield return new WaitForSeconds(0.04f);
            if (_tiltX > 0f)
            {
                _tiltX = 0f;
            }
        }
    }
    /// <summary>
    /// GassEffectDown() is for giving animation effect of the ambulance while accelerating.
    /// </summary>
    IEnumerator GassEffectDown(float ambulancegear)
    {
        // Four steps of the gear value, capped at 2; a gear of 0.2 adds 0.8.
        for (int i = 0; i < 4; i++)
        {
            _tiltX += ambulancegear;
            if (_tiltX > 2f)
            {
                _tiltX = 2f;
            }
            yield return new WaitForSeconds(0.03f);
        }
    }
    /// <summary>
    /// GassEffectUp() is the method for using when gas is not blowing.
    /// </summary>
    IEnumerator GassEffectUp(float ambulancegear)
    {
        // Removes the same amount, stopping at 0.
        for (int i = 0; i < 4; i++)
        {
            _tiltX -= ambulancegear;
            if (_tiltX < 0f)
            {
                _tiltX = 0f;
            }
            yield return new WaitForSeconds(0.03f);
        }
    }
    /// <summary>
    /// LeftMovement() is for controlling ambulance on buttons
    /// </summary>
    public void LeftMovement()
    {
        // Toggles, so a button calls it on press and again on release; if both directions are on,
        // left wins in FixedUpdate.
        _isLeft = !_isLeft;
    }
    /// <summary>
    /// RightMovement() is for controlling ambulance on buttons
    /// </summary>
    public void RightMovement()
    {
        _isRight = !_isRight;
    }
    /// <summary>
    /// PauseAmbulance() is for controlling ambulance during the game.
    /// </summary>
    public void PauseAmbulance()
    {
        // Pauses only from normal speed; the pause button is disabled either way, until
        // ResumeAmbulance.
        if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
        }
        PauseButton.interactable = false;
    }
    /// <summary>
    /// ResumeAmbulance() is for controlling ambulance during the game.
    /// </summary>
    public void ResumeAmbulance()
    {
        Time.timeScale = 1;
        PauseButton.interactable = true;
    }
    /// <summary>
    /// ResetMinSpeed() is for adding new min speed to make ambulance fast after watching video.
    /// </summary>
    public void ResetMinSpeed()
    {
        // Sets the throttle 5 below the floor (5 with a floor of 10); gas adds from there, and
        // coasting or braking lifts it back to the floor.
        _acceleration = _minSpeed - 5f;
    }
    /// <summary>
    /// ResetScore() clears the temporary score.
    /// </summary>
    public void ResetScore()
    {
        PlayerPrefs.SetInt("ScoreTemp", 0);
    }
    /// <summary>
    /// CameraCrashEffect() is in the coroutine processes of after crashed decision.
    /// </summary>
    public IEnumerator CameraCrashEffect()
    {
        // The follow script is stopped first so its movement does not fight the tweens, which move
        // the camera 40 units ahead on z at the ambulance's x and turn it back toward the car. The
        // crash sound, achievement unlocks and game-over UI come two seconds later.
        Camera1.GetComponent<Follwer>().StopAllCoroutines();
        Camera1.GetComponent<Follwer>().enabled = false;
        AudioController.instance.PlayCrashSound();
        iTween.MoveTo(Camera1.gameObject, new Vector3(_ambulanceTransform.position.x, Camera1.transform.position.y, Camera1.transform.position.z + 40f), 2);
        iTween.RotateTo(Camera1.gameObject, new Vector3(36f, 180, 0), 2f);
        yield return new WaitForSeconds(2f);
        AudioController.instance.PlayAfterAccident();
        CheckAchivements();
        _uiProcesses.GameOverCanvas();
    }
    /// <summary>
    /// SpeedUpAnimation is the method to animatie speedometer when acceleration occurs.
    /// </summary>
    public void SpeedUpAnimation()
    {
        // Drives the speedometer Animator's speedUp flag.
        SpeedometerAnimator.SetBool("speedUp", true);
    }
    /// <summary>
    /// SpeedDownAnimation is the method to animatie speedometer when acceleration down occurs.
    /// </summary>
    public void SpeedDownAnimation()
    {
        SpeedometerAnimator.SetBool("speedUp", false);
    }

    /// <summary>
    /// Clicking or tapping the ambulance's collider toggles the siren.
    /// </summary>
    void OnMouseUpAsButton()
    {
        AudioControllerForSiren.SirenOnOf();
    }

    //ACCELERATE SENS
    private float sensitivityH = 1.5f;
    /// <summary>
    /// Filter time and gain for tilt steering in FixedUpdate.
    /// </summary>
    private float smooth = 0.3f;
}

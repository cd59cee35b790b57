/*
 * Checks a run in GameScene from start to end. Each test loads the scene through player commands,
 * then steers it with held keys, tilt, taps and waits. It then checks found objects, their texts
 * and components, the recorded sounds and the stored balances. Every test starts from the fresh
 * PlayerPrefs file that GameTest creates, so values saved before the load act as the player's
 * settings. Several tests tap Cars DeactiveAllAIs before they drive.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DriveTests : GameTest
{
    /// <summary>
    /// int.Parse throws if the Score text is not a whole number.
    /// </summary>
    static int Score { get { return int.Parse(Get<TextMesh>("Score").text); } }

    static GameObject ActiveGate()
    {
        // This is null when no object tagged CheckPoint is found.
        return GameObject.FindGameObjectsWithTag("CheckPoint").FirstOrDefault();
    }

    [Fact]
    public void DrivingSpeedsUpBrakesSteersAndTheCameraFollows()
    {
        Do("load GameScene", "press UpArrow", "wait 8");
        Assert.True(Speed > 100, "speed " + Speed);
        Assert.True(Score > 0);
        Assert.Equal(0.7f, Get<AudioSource>("Ambulance").pitch);
        // The camera trails the ambulance by 8 units in z; xUnit compares the two values rounded
        // to one decimal place.
        Assert.Equal(Ambulance.position.z - 8f, GameObject.Find("Main Camera").transform.position.z, 1);

        Do("release UpArrow", "wait 2");
        Assert.True(Speed < 100, "speed " + Speed);
        // Holding the brake for 0.1 s is enough for the brake lights, the six track clones and the
        // brake sound.
        Do("press DownArrow", "wait 0.1");
        Renderer light = GameObject.Find("BrakeLights0").GetComponentInChildren<Renderer>();
        Assert.Equal(Color.red, light.material.GetColor("_EmissionColor"));
        Assert.Equal(6, Engine.SceneObjects().Count(o => o.name == "BrakeTrack(Clone)"));
        Assert.Contains("Brake at volume 1", AudioSource.Played);
        // About a second after the brake is released, the lights are black again and every track
        // clone is gone.
        Do("release DownArrow", "wait 1.1");
        Assert.Equal(Color.black, light.material.GetColor("_EmissionColor"));
        Assert.Equal(0, Engine.SceneObjects().Count(o => o.name == "BrakeTrack(Clone)"));

        Do("tilt 0.5", "wait 1");
        Assert.True(Ambulance.position.x > 1f);
        // The quotes keep Main Camera together as one object name. After mode 1, the camera
        // follows the ambulance in x and looks straight down, at 90 degrees.
        Do("tap \"Main Camera\" ChangeCameraMode 1", "wait 4");
        Assert.Equal(Ambulance.position.x, GameObject.Find("Main Camera").transform.position.x, 1);
        Assert.Equal(90f, GameObject.Find("Main Camera").transform.eulerAngles.x, 0);
    }

    [Fact]
    public void ButtonsDriveWithTheGamePadControl()
    {
        // This is saved before the load, so the scene starts with the button control; the
        // ambulance then drives through taps and not through keys.
        PlayerPrefs.SetInt("ControlSelection", 1);
        Do("load GameScene", "tap Ambulance GasDown", "tap Ambulance RightMovement", "wait 2");
        Assert.True(Speed > 40);
        Assert.True(Ambulance.position.x > 1f);
        // After these two taps, the ambulance ends up left of the middle.
        Do("tap Ambulance RightMovement", "tap Ambulance LeftMovement", "wait 2");
        Assert.True(Ambulance.position.x < 0f);
    }

    [Fact]
    public void TheRoadRecyclesAheadWithACheckpointGateOfTheSelectedRoad()
    {
        // Road 1 is the second entry in RoadActivater's checkpoint list, whose header orders them
        // city, snowy, ridge, which is why the snowy gate is expected.
        PlayerPrefs.SetInt("Road", 1);
        Do("load GameScene", "tap Cars DeactiveAllAIs", "press UpArrow");
        GameManager manager = Get<GameManager>("GameManager");
        // Until runs up to 3000 frames, about a minute of game time.
        Until(() => ActiveGate() != null);

        Assert.Equal("SnowyRoadCheckPoint", ActiveGate().name);
        Assert.True(ActiveGate().transform.position.z > Ambulance.position.z);
        Do("wait 10");
        // Sorted z positions with the fifth road more than 150 units ahead show that the pieces
        // behind were moved to the front. This needs at least five roads.
        float[] roads = manager.Roads.Select(r => r.transform.position.z).ToArray();
        Assert.Equal(roads.OrderBy(z => z), roads);
        Assert.True(roads[4] > Ambulance.position.z + 150f);
        Assert.True(manager.RoadPieces.transform.position.z > Ambulance.position.z);
    }

    [Fact]
    public void PassingCheckpointsAddsGrowingBonusesAndCountsThem()
    {
        Do("load GameScene", "tap Cars DeactiveAllAIs", "press UpArrow");
        GameManager manager = Get<GameManager>("GameManager");
        Until(() => Shown("CheckpointFeedBack"));

        Assert.Equal(100, manager.GetBonus());
        Assert.Equal("+100", Get<TextMesh>("CheckpointBonus").text);
        Assert.Equal("Kontrol Noktası 1", TextOf("CheckpointMessage"));
        Assert.Equal(1, PlayerPrefs.GetInt("CheckPointCount"));
        // Put back before the same gate and through it again: it counts once.
        Ambulance.position -= new Vector3(0, 0, 6);
        Do("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("CheckPointCount"));

        // The next gate gives 300. The count kept in PlayerPrefs goes up only once for each gate.
        Until(() => manager.GetBonus() != 100);
        Assert.Equal(300, manager.GetBonus());
        Assert.Equal(2, PlayerPrefs.GetInt("CheckPointCount"));
    }

    [Fact]
    public void TheTimerCountsDownWarnsAndEndsTheRun()
    {
        Do("load GameScene", "tap Cars DeactiveAllAIs", "wait 1");
        Assert.Equal("117", TextOf("Timer"));
        Do("wait 54.2");
        // The checks at 9 seconds left show the warning sprite and a countdown sound that has been
        // recorded.
        Assert.Equal("9", TextOf("Timer"));
        Assert.Equal("TimerWarning", Get<Image>("CircleTimer").sprite.name);
        Assert.Contains("CountDown at volume 1", AudioSource.Played);

        Do("wait 5");
        // UIProcesses.GameOverCanvas hides the play canvas when it shows the game over one, which
        // is why GamePlay is no longer found.
        Assert.True(Shown("GameOver"));
        Assert.False(Shown("GamePlay"));
        Assert.StartsWith("Toplam Skor : ", TextOf("TotalScore"));
    }

    [Fact]
    public void TrafficComesFromThePatternsSignalsAndIsPlacedAnewOnceOvertaken()
    {
        Do("load GameScene");
        // The expected arrays follow the order of FindGameObjectsWithTag. The lanes are at x 0 and
        // ±3.6, and the cars are 20 units apart in z.
        Assert.Equal(new[] { 0f, -3.6f, 3.6f, 0f }, Cars.Select(c => c.transform.position.x));
        Assert.Equal(new[] { 80f, 60f, 40f, 20f }, Cars.Select(c => (float)System.Math.Round(c.transform.position.z)));

        // With the ambulance in the middle, a middle-lane car signals left and ends left of the middle;
        // the right-lane car keeps its lane.
        Transform right = Cars[2].transform;
        GameObject signal = null;
        // This waits up to 600 frames for a signal to be lit; the signal is a child of the car
        // that turns.
        for (int i = 0; i < 600 && signal == null; i++)
        {
            Engine.Frame();
            signal = GameObject.Find("LeftSignal");
        }
        Assert.Contains("Light LeftSignal", Do("show"));
        Transform turning = signal.transform.parent;
        Assert.InRange(turning.position.x, -0.5f, 0.5f);
        Do("wait 4");
        Assert.True(turning.position.x < -2f);
        Assert.Equal(3.6f, right.position.x);
        Assert.True(Cars.All(c => c.transform.position.z > 100f));

        AudioSource.Played.Clear();
        // All four cars are moved 12 units behind the ambulance. Within 0.1 s they are removed,
        // with a PassingCar sound each, and within 0.5 s four cars are placed again more than 50
        // units ahead.
        foreach (GameObject car in Cars) car.transform.position = Ambulance.position - new Vector3(0, 0, 12);
        Do("wait 0.1");
        Assert.Empty(Cars);
        Assert.Equal(4, AudioSource.Played.Count(p => p.StartsWith("PassingCar")));
        Do("wait 0.5");
        Assert.Equal(4, Cars.Length);
        Assert.True(Cars.All(c => c.transform.position.z > Ambulance.position.z + 50f));
    }

    [Fact]
    public void AFastHitOnACarAheadEndsTheRunWithScoresAndExperience()
    {
        Do("load GameScene");
        DriveIntoCar();
        Assert.True(Get<AudioSource>("AccidentSound").isPlaying);
        // These texts have the form label : number. int.Parse accepts the spaces left around the
        // number.
        int score = int.Parse(TextOf("RunScore").Split(':')[1]);
        int bonus = int.Parse(TextOf("RunBonus").Split(':')[1]);
        Assert.Equal("Toplam Skor : " + (score + bonus), TextOf("TotalScore"));
        // The total is saved as the best score because the fresh PlayerPrefs held no earlier
        // score.
        Assert.Equal(score + bonus, PlayerPrefs.GetInt("BestScore"));
        Assert.StartsWith("Tecrübe : ", TextOf("RunExperience"));
        Assert.Equal(1f, Get<CanvasGroup>("Star1").alpha);
        Assert.Equal(0.1f, Get<CanvasGroup>("Star5").alpha);
        int experience = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience);
        string timer = Get<GameManager>("GameManager").CircleTimerText.text;

        // Once the run has ended, a minute of waiting changes neither the experience nor the timer
        // nor the total, and the cars are gone after 2 s.
        Do("wait 2");
        Assert.Empty(Cars);
        Do("wait 60");
        Assert.Equal(experience, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience));
        Assert.Equal(timer, Get<GameManager>("GameManager").CircleTimerText.text);
        Assert.Equal("Toplam Skor : " + (score + bonus), TextOf("TotalScore"));
    }

    [Fact]
    public void AfterTheRunResumePostCashPauseSirenAndGodMode()
    {
        PlayerPrefs.SetFloat("MenuVolume", 0.5f);
        Do("load GameScene");
        // Show prints the volume with two decimals, so the saved 0.5 appears as 0.50.
        Assert.Contains("Sound playing: GamePlayMusic (volume 0.50", Do("show"));
        DriveIntoCar();
        int total = int.Parse(TextOf("TotalScore").Split(':')[1]);

        Do("tap Ambulance WatchVideoAndResume");
        Assert.True(Shown("GamePlay"));
        Assert.False(Shown("GameOver"));
        // After resuming, the ambulance's collider stays off for about two seconds, and the
        // traffic is back at four cars.
        Assert.False(Ambulance.GetComponent<BoxCollider>().enabled);
        Assert.Equal(4, Cars.Length);
        Do("wait 2.1");
        Assert.True(Ambulance.GetComponent<BoxCollider>().enabled);

        Do("tap Ambulance PostCash");
        // Coins and total gold both start at 0 in the fresh PlayerPrefs, so after PostCash each
        // equals the run's total.
        Assert.Equal(total, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.COIN_CURRENCY));
        Assert.Equal(total, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.TotalGold));

        Do("tap Ambulance PauseAmbulance");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Get<Button>("PauseButton").interactable);
        Do("tap Ambulance ResumeAmbulance");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Get<Button>("PauseButton").interactable);

        Assert.False(Get<AudioSource>("Siren").isPlaying);
        // A click sends OnMouseUpAsButton to the ambulance. The first click starts the siren and
        // colours its button red, and the second click stops it.
        Do("click Ambulance");
        Assert.True(Get<AudioSource>("Siren").isPlaying);
        Assert.Equal(Color.red, Get<Image>("SirenButton").color);
        Do("click Ambulance");
        Assert.False(Get<AudioSource>("Siren").isPlaying);
    }

    [Fact]
    public void TheFearlessCounterRunsAbove120()
    {
        // An upgrade balance is stored before the load, so the scene reads it, and the speed
        // passes 120 within 20 s.
        VirtualCurrencyStorage.SetBalance(RemoteStorageAsset.SpeedCurrency0, 1000);
        Do("load GameScene", "tap Cars DeactiveAllAIs", "press UpArrow", "wait 20");
        Assert.True(Speed > 120);
        Assert.Equal("", Get<TextMesh>("FearlessCounter").text);
        // The counter is empty at first, shows more than 30 after 16 more seconds above 120, and
        // is cleared within 0.1 s of releasing the gas.
        Do("wait 16");
        Assert.True(int.Parse(Get<TextMesh>("FearlessCounter").text) > 30);
        Do("release UpArrow", "wait 0.1");
        Assert.Equal("", Get<TextMesh>("FearlessCounter").text);
    }
}

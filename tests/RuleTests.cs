/*
 * Tests of the game's rules. Each loads GameScene through the Do scripts of GameTest, then drives
 * singletons and components directly and checks texts, balances and positions. MiniCrashes reads
 * the mini crash count off the LevelUp text. PlaceCar puts one traffic car in front of or behind
 * the ambulance. PlayerPrefs, VirtualCurrencyStorage and the static
 * LaneCapacityControl.WhereIsAmbulance carry values across calls, so tests set the ones they
 * depend on, such as CheckPointCount or pattern, before acting.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    static int MiniCrashes()
    {
        // The text is read only after a zero-experience IncreaseExperience call.
        LevelUp.instance.IncreaseExperience(0);
        // The count is the integer after the first colon, so a text without a colon throws.
        return int.Parse(LevelUp.instance.MiniCrashText.text.Split(':')[1]);
    }

    // One car of the traffic, stopped, at that distance from the ambulance.
    static GameObject PlaceCar(int index, float distance)
    {
        Get<AISpawnController>("Cars").ActiveAI(index);
        // Single throws unless exactly one car carries that id.
        GameObject car = Cars.Single(c => c.GetComponent<AIController>().GetCarId() == index);
        // A negative distance puts the car behind the ambulance on the z axis.
        car.transform.position = Ambulance.position + new Vector3(0, 0, distance);
        // One frame runs so the scene reacts before the caller goes on.
        Engine.Frame();
        return car;
    }

    /// <summary>
    /// The limits: 990 lights one star, 1000 two, 5000 three, 15000 four and 30000 five, counting
    /// stars whose alpha is exactly 1.
    /// </summary>
    [Theory]
    [InlineData(990, 1)]
    [InlineData(1000, 2)]
    [InlineData(5000, 3)]
    [InlineData(15000, 4)]
    [InlineData(30000, 5)]
    public void StarsLightByTheRunsExperience(int score, int stars)
    {
        Do("load GameScene");
        PlayerPrefs.SetInt("CheckPointCount", 1);
        LevelUp.instance.IncreaseExperience(score);
        Assert.Equal("Tecrübe : " + score, LevelUp.instance.ExperienceText.text);
        Assert.Equal(stars, LevelUp.instance.StarAlphas.Count(s => s.alpha == 1f));
    }

    [Fact]
    public void ExperienceLevelsUpPastEachLimitUntilLevelTwenty()
    {
        Do("load GameScene");
        PlayerPrefs.SetInt("CheckPointCount", 1);
        // 2500 experience is enough for level 2, whose next limit reads 3000.
        LevelUp.instance.IncreaseExperience(2500);
        LevelUp.instance.AddExperience();
        Assert.Equal(2, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level));
        Assert.Equal("2", LevelUp.instance.LevelText.text);
        Assert.Equal("3000", LevelUp.instance.ExNextText.text);

        // At level 20 AddExperience leaves the level where it is.
        VirtualCurrencyStorage.SetBalance(RemoteStorageAsset.Level, 20);
        LevelUp.instance.AddExperience();
        Assert.Equal(20, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level));
        Assert.Equal("20", LevelUp.instance.LevelText.text);
    }

    [Fact]
    public void FastHitsEndTheRunOnlyOnACarAhead()
    {
        // Eight seconds with the throttle held gives the hits below their speed.
        Do("load GameScene", "tap Cars DeactiveAllAIs", "press UpArrow", "wait 8");
        // A hit from behind only removes that car and counts one mini crash.
        GameObject behind = PlaceCar(0, -3f);
        Do("wait 1");
        Assert.False(Shown("GameOver"));
        Assert.False(behind.activeSelf);
        Assert.Equal(1, MiniCrashes());

        // A hit on a car ahead stops the ambulance within 0.1 s and plays the accident sound, and
        // GameOver shows about two seconds later.
        PlaceCar(1, 3f);
        Do("wait 0.1");
        Assert.Equal(0, Speed);
        Assert.True(Get<AudioSource>("AccidentSound").isPlaying);
        Do("wait 2.1");
        Assert.True(Shown("GameOver"));
    }

    [Fact]
    public void SlowHitsOnACarAheadAreMiniCrashesAndFromBehindNothing()
    {
        // Without throttle the ambulance is slow, so neither hit ends the run.
        Do("load GameScene", "tap Cars DeactiveAllAIs", "wait 0.5");
        PlaceCar(0, -3f);
        Assert.Equal(0, MiniCrashes());

        PlaceCar(1, 3f);
        Assert.Equal(1, MiniCrashes());
        Do("wait 3");
        Assert.False(Shown("GameOver"));
        Assert.True(Speed > 0);
    }

    [Fact]
    public void CarsThatMeetCrashAndLeaveTheRoad()
    {
        Do("load GameScene");
        GameObject[] cars = Cars;
        // Two cars one unit apart on z collide.
        cars[1].transform.position = cars[0].transform.position + new Vector3(0, 0, 1);
        Do("wait 0.05");
        Assert.Equal("Mobile/Particles/Additive", cars[0].GetComponentInChildren<Renderer>().material.shader.name);
        Do("wait 1");
        // The crashed pair drops out of Cars and the rest keep their order.
        Assert.Equal(cars.Skip(2), Cars);
    }

    [Fact]
    public void LaneChecksStayInsideTheRoadAndPickAFreeSide()
    {
        // The field is static and outlives a scene, so it is reset before loading.
        LaneCapacityControl.WhereIsAmbulance = -1;
        Do("load GameScene");
        LaneCapacityControl lanes = Get<LaneCapacityControl>("RoadPieces");
        // A piece index is 3 × row + lane, so after loading the ambulance sits in lane 1.
        Assert.Equal(1, LaneCapacityControl.WhereIsAmbulance % 3);

        // A car in the right lane of row 40 marks piece 3 × 40 + 0 alone, and clears it on leaving.
        float row40 = lanes.transform.position.z - 150f + 6f * 40;
        Cars[0].transform.position = new Vector3(3.6f, 0, row40 - 1f);
        Do("wait 0.05");
        // Of the pieces 114 to 125, only 120 is marked.
        Assert.Equal(new[] { 120 }, Enumerable.Range(114, 12).Where(lanes.GetValue));
        Cars[0].transform.position = new Vector3(3.6f, 0, row40 + 100f);
        Do("wait 0.05");
        Assert.False(lanes.GetValue(120));

        lanes.Setvalue(125, true);
        Assert.True(lanes.GetValue(125));
        Assert.False(lanes.GetValue(126));
        // A piece next to a marked one and index -1 both read as free.
        Assert.False(lanes.GetValue(-1));

        AIController ai = Cars[0].GetComponent<AIController>();
        // With row 10 free it returns 0; marking piece 14 makes it 1, and marking 9 as well makes
        // it 2.
        Assert.Equal(0, ai.CheckForAvailability(10, 1));
        lanes.Setvalue(14, true);
        Assert.Equal(1, ai.CheckForAvailability(10, 1));
        lanes.Setvalue(9, true);
        Assert.Equal(2, ai.CheckForAvailability(10, 1));
    }

    [Fact]
    public void ForcedResetPlacesTheCarsOfTheSavedPattern()
    {
        Do("load GameScene");
        Assert.Equal(0, PlayerPrefs.GetInt("pattern"));
        PlayerPrefs.SetInt("pattern", 2);
        AISpawnController spawn = Get<AISpawnController>("Cars");
        spawn.ForceResetPositions();
        // With pattern 2 the first four cars get x 3.6, 0, -3.6, 3.6 and z 75, 55, 35, 15, twenty
        // apart.
        Assert.Equal(new[] { 3.6f, 0f, -3.6f, 3.6f }, spawn.AICoordinates.Take(4).Select(t => t.localPosition.x));
        Assert.Equal(new[] { 75f, 55f, 35f, 15f }, spawn.AICoordinates.Take(4).Select(t => t.localPosition.z));
    }

    [Fact]
    public void AResumedRunPostsOnlyItsNewBonusAndExperience()
    {
        Do("load GameScene", "tap Cars DeactiveAllAIs", "press UpArrow");
        GameManager manager = Get<GameManager>("GameManager");
        // Waiting for a bonus of 100 fixes what the first part of the run posts.
        Until(() => manager.GetBonus() == 100);
        PlaceCar(0, 3f);
        Do("wait 2.1");
        int first = int.Parse(TextOf("TotalScore").Split(':')[1]);

        // After resuming, traffic is cleared again and the throttle is released and pressed anew
        // before the second crash.
        Do("tap Ambulance WatchVideoAndResume", "tap Cars DeactiveAllAIs", "release UpArrow", "wait 0.1", "press UpArrow");
        Until(() => PlayerPrefs.GetInt("CheckPointCount") == 2);
        // Experience is read just before the second crash, so the difference holds only what that
        // crash posts.
        int experience = VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience);
        PlaceCar(0, 3f);
        Do("wait 2.1");
        int score = int.Parse(TextOf("RunScore").Split(':')[1]);
        // Integer division drops the last digit: with total 1234 and first 500, (734 / 10) × 10 =
        // 730, doubled to 1460.
        int total = int.Parse(TextOf("TotalScore").Split(':')[1]);
        // Only the bonus gained after the resume, above the earlier 100, is shown and added to the
        // total.
        Assert.Equal("Bonus : " + (manager.GetBonus() - 100), TextOf("RunBonus"));
        Assert.Equal(score + manager.GetBonus() - 100, total);
        // Two checkpoints in the run, no mini crash: the points new since the first post, as experience.
        Assert.Equal(2 * ((total - first) / 10) * 10, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience) - experience);
    }

    [Fact]
    public void ATimerResetTakesTheNextTime()
    {
        Do("load GameScene", "tap Cars DeactiveAllAIs");
        Get<GameManager>("GameManager").CheckpointAddTime = new[] { 120, 100, 80 };
        Do("tap GameManager ResetCheckPointTimer");
        // The reset takes the second entry, 100, not the first, 120, and the timer reads one below
        // it.
        Assert.Equal("99", TextOf("Timer"));
    }

    [Fact]
    public void AddRoadMovesAPieceAheadAndOpensAGateAfterTheCount()
    {
        Do("load GameScene");
        GameManager manager = Get<GameManager>("GameManager");
        Assert.Equal(100f, manager.RoadPieces.transform.position.z);
        manager.AddRoad();
        // One call moves Roads[4] to z 400 and RoadPieces forward by 100, without a gate yet.
        Assert.Equal(400f, manager.Roads[4].transform.position.z);
        Assert.Equal(200f, manager.RoadPieces.transform.position.z);
        Assert.Empty(GameObject.FindGameObjectsWithTag("CheckPoint"));

        manager.AddRoad();
        // The second call opens exactly one gate, the first checkpoint of Roads[2].
        Assert.Equal(new[] { manager.Roads[2].GetComponent<RoadActivater>().CheckPoints[0] }, GameObject.FindGameObjectsWithTag("CheckPoint"));
    }
}

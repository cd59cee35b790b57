using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void HospitalAmbulanceDrivesBouncesOffTheLimitsAndHandsThePatientOver()
    {
        Do("load HospitalScene", "tap Ambulance GasDown", "wait 2");
        Assert.True(Ambulance.position.z > 5f);

        Do("tilt 1");
        bool bounced = false;
        for (int i = 0; i < 300; i++)
        {
            float x = Ambulance.position.x;
            Engine.Frame();
            bounced |= x - Ambulance.position.x > 1f;
        }
        Assert.True(bounced);

        float handOver = Ambulance.position.x;
        Do("tilt 0", "tap Ambulance HospitalAnimation", "wait 2");
        Assert.True(GameObject.Find("Patient").transform.position.x > handOver + 5f);
        Do("wait 4.1");
        Assert.False(Shown("Patient"));
    }

    [Fact]
    public void EditorSavesThePlacedCarsFrontFirst()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.Copy(Path.Combine(Application.dataPath, "Patterns.txt"), Path.Combine(folder, "Patterns.txt"));
        Application.dataPath = folder;
        Do("load EditorScene", "tap EditorWin Save 7");

        EditorWin.Pattern[] patterns = JsonReader.Deserialize<EditorWin.Pattern[]>(File.ReadAllText(Path.Combine(folder, "Patterns.txt")));
        Assert.Equal(new[] { 0, 1, 2, 3, 7 }, patterns.Select(p => p.PatternId));
        Assert.Equal(new[] { 50f, 30f, 10f }, patterns[4].PatternTransforms.Select(t => t.Z));
        Assert.Equal(new[] { -3.6f, 0f, 3.6f }, patterns[4].PatternTransforms.Select(t => t.X));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void CameraSwingPatrolsToTheCar()
    {
        Do("load MenuScreen", "tap \"Main Camera\" Patrol", "wait 3");
        Transform camera = GameObject.Find("Main Camera").transform;
        Assert.Equal(new Vector3(0, 10, 30), camera.position);
        Assert.Equal(35f, camera.eulerAngles.x, 1);
        Assert.Equal(180f, camera.eulerAngles.y, 1);
    }
}

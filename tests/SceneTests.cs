/*
 * Scene tests, one per scene: the hospital drive and patient handover, the editor's saving of car
 * patterns, and the menu camera's patrol. Each runs scripted input through Do and checks positions
 * or the saved file.
 */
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

        // Each tilt runs 1000 frames. x must stay within ±6, and at least one frame must jump more
        // than one unit in x, which marks the bounce.
        bool bounced = false;
        foreach (int tilt in new[] { 1, -1 })
        {
            Do("tilt " + tilt);
            for (int i = 0; i < 1000; i++)
            {
                float x = Ambulance.position.x;
                Engine.Frame();
                bounced |= Mathf.Abs(x - Ambulance.position.x) > 1f;
                Assert.InRange(Ambulance.position.x, -6f, 6f);
            }
        }
        Assert.True(bounced);

        // Fifteen seconds without gas lets the ambulance come to rest before the handover.
        Do("tilt 0", "tap Ambulance GasUp", "wait 15");
        Vector3 stop = Ambulance.position;
        Do("tap Ambulance HospitalAnimation", "wait 2.9");
        // The patient starts 14 to 15 units right of the stop and walks back to it while the
        // ambulance stays put.
        Assert.InRange(GameObject.Find("Patient").transform.position.x, stop.x + 14f, stop.x + 15f);
        Do("wait 2.9");
        Assert.InRange(GameObject.Find("Patient").transform.position.x, stop.x, stop.x + 1f);
        Assert.Equal(stop, Ambulance.position);
        Do("wait 0.2");
        Assert.False(Shown("Patient"));
    }

    [Fact]
    public void EditorSavesThePlacedCarsFrontFirst()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.Copy(Path.Combine(Application.dataPath, "Patterns.txt"), Path.Combine(folder, "Patterns.txt"));
        // Saves go to a temporary copy of Patterns.txt, not to the one in the project.
        Application.dataPath = folder;
        Do("load EditorScene", "tap EditorWin Save 7", "tap EditorWin Save 2");

        EditorWin.Pattern[] patterns = JsonReader.Deserialize<EditorWin.Pattern[]>(File.ReadAllText(Path.Combine(folder, "Patterns.txt")));
        // Saving 7 adds a pattern in id order, while saving 2 replaces the one already there,
        // leaving five.
        Assert.Equal(new[] { 0, 1, 2, 3, 7 }, patterns.Select(p => p.PatternId));
        Assert.Equal(new[] { 70f, 50f, 30f, 10f }, patterns[2].PatternTransforms.Select(t => t.Z));
        Assert.Equal(new[] { 70f, 50f, 30f, 10f }, patterns[4].PatternTransforms.Select(t => t.Z));
        // The cars are written front first, by falling z.
        Assert.Equal(new[] { 3.6f, -3.6f, 0f, 3.6f }, patterns[4].PatternTransforms.Select(t => t.X));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void CameraSwingPatrolsToTheCar()
    {
        Do("load MenuScreen", "tap \"Main Camera\" Patrol", "wait 3");
        Transform camera = GameObject.Find("Main Camera").transform;
        Assert.Equal(new Vector3(0, 10, 30), camera.position);
        // Angles are compared to one decimal place.
        Assert.Equal(35f, camera.eulerAngles.x, 1);
        Assert.Equal(180f, camera.eulerAngles.y, 1);
    }
}

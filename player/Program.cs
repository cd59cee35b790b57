// The start: does Unity's part. It builds the scenes (Scenes.cs), loads SplashScreen, runs frames
// and carries out typed commands, one a line, until its input ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each line that is not blank and does not start with # is echoed after "&gt; " before its
    /// output, so a transcript pairs every command with what it printed. The loop ends when
    /// ReadLine returns null at the end of input.
    /// </summary>
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        // This is set here and not in Start, so tests that point PlayerPrefs at a file of their
        // own keep that file when they call Start.
        PlayerPrefs.Path = "PlayerPrefs.json";
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Lines starting with #, after any leading spaces, are comments: they are neither
            // echoed nor run.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // Execute gives back either "" or text that already ends in a newline, so Write is
            // used and not WriteLine.
            Console.Write(Commands.Execute(line));
        }
    }

    // As the game starts: invariant number formats, the data folder, the screen, the scenes, and the first scene loaded.
    public static void Start()
    {
        // With the invariant culture, scripts and the show listing format floats with a dot on any
        // machine, including the AppendFormat calls in Show that pass no culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.dataPath = Scenes.FindAssets();
        // A fixed dpi makes dpi-scaled font sizes the same on every run; FontSizesScaleByScreenDpi
        // expects the sizes produced at 160.
        Screen.dpi = 160f;
        Scenes.Register();
        Engine.LoadScene("SplashScreen");
    }
}

/// <summary>
/// Execute turns one line into words and switches on the first word. Each case returns "" when it
/// succeeds, or a one-line message that ends in a newline.
/// </summary>
public static class Commands
{
    // Carries out one command and gives back what it prints.
    public static string Execute(string line)
    {
        List<string> words = Split(line);
        // A line of only spaces gives no words. A quoted "" still counts as a word, so it can set
        // an empty value.
        if (words.Count == 0) return "";
        string command = words[0];
        // arg is null when the command has no argument. Each case that uses it then fails its
        // parse or lookup and returns a message.
        string arg = words.Count > 1 ? words[1] : null;
        // number is shared by wait, tilt and slide. For slide without a value it stays 0, but Set
        // returns its usage message before that 0 is used.
        float number = 0f;
        switch (command)
        {
            case "load":
                if (!Engine.LoadScene(arg)) return "no such scene: " + arg + "\n";
                // One frame runs right after the load, so the new scene has had a frame before the
                // next command looks at it.
                Engine.Frame();
                return "";
            case "wait":
                if (!TryNumber(arg, out number)) return "wait takes seconds\n";
                Engine.Run(number);
                return "";
            case "press":
            case "release":
                KeyCode key;
                // Enum.TryParse here is case-sensitive, so the name must match the KeyCode member
                // exactly, as in UpArrow. A numeric string parses too.
                if (!Enum.TryParse(arg, out key)) return "no such key: " + arg + "\n";
                // A pressed key stays held across later waits until a release command for that
                // key.
                if (command == "press") Input.Press(key);
                else Input.Release(key);
                return "";
            case "tilt":
                if (!TryNumber(arg, out number)) return "tilt takes a number\n";
                // Only x is set and it stays until the next tilt. Tests use tilt 0.5 to steer to
                // the right.
                Input.acceleration = new Vector3(number, 0f, 0f);
                return "";
            case "tap":
                // Tap runs first, because it is the argument to Event, and its frame follows. A
                // fourth word, if present, becomes the method's single argument.
                return words.Count < 3 ? "tap OBJECT METHOD [ARG]\n" : Event(Tap(words[1], words[2], words.Count > 3 ? words[3] : null));
            case "type":
                // words[2] is safe here because Set checks that there are at least three words
                // before it calls the lambda. The text is set without running a frame.
                return Set<InputField>(arg, words, field => field.text = words[2]);
            case "slide":
                // The value is parsed only when it is present; a missing value reaches Set's usage
                // message.
                if (words.Count > 2 && !TryNumber(words[2], out number)) return "not a number: " + words[2] + "\n";
                return Set<Slider>(arg, words, slider => slider.value = number);
            case "click":
                GameObject clicked = GameObject.Find(arg ?? "");
                if (clicked == null) return "no such object: " + arg + "\n";
                // This mimics a mouse click released on the object. Tests click Ambulance to
                // switch the siren on and off.
                Engine.SendMessage(clicked, "OnMouseUpAsButton");
                return Event("");
            case "show":
                return Show();
        }
        return "no such command: " + command + "\n";
    }

    static bool TryNumber(string text, out float number)
    {
        // With NumberStyles.Float and the invariant culture, "0.5", "-3.6" and "1e2" parse, while
        // "0,5" fails.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }

    // A UI event is handled in a frame: what it destroys or loads takes effect at that frame's end.
    static string Event(string result)
    {
        // The caller's method has already run by the time this frame starts, because the argument
        // is evaluated first.
        Engine.Frame();
        return result;
    }

    /// <summary>
    /// Words are separated by spaces outside double quotes, and the quotes themselves are dropped.
    /// For example, tap "Main Camera" ChangeCameraMode 1 gives four words, with Main Camera as one.
    /// Runs of spaces give no empty words, and an unclosed quote runs to the end of the line.
    /// </summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line.Trim())
        {
            // Setting any here is what lets "" produce an empty word.
            if (ch == '"') { quoted = !quoted; any = true; }
            else if (ch == ' ' && !quoted)
            {
                if (any) words.Add(word.ToString());
                word.Clear();
                any = false;
            }
            else { word.Append(ch); any = true; }
        }
        if (any) words.Add(word.ToString());
        return words;
    }

    static string Set<T>(string name, List<string> words, Action<T> set) where T : Component
    {
        // The usage message names the command itself, as in slide OBJECT VALUE.
        if (words.Count < 3) return words[0] + " OBJECT VALUE\n";
        GameObject go = GameObject.Find(name);
        T component = go == null ? null : go.GetComponent<T>();
        if (component == null) return "no " + typeof(T).Name + " named " + name + "\n";
        set(component);
        return "";
    }

    // A UI event: that public method of a script on that object; an IEnumerator is started as a coroutine.
    static string Tap(string name, string method, string arg)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) return "no such object: " + name + "\n";
        // GetComponentsInChildren also returns components of descendants; the filter keeps only
        // the scripts on the named object itself. The first script in component order that has a
        // matching method is used.
        foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == go))
        {
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = null;
            if (arg != null)
            {
                // Convert.ChangeType turns the text into the parameter type, for example "1" into
                // an int for ActivateCanvas. If it cannot convert, the message gives the expected
                // type instead of throwing.
                try { args = new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) }; }
                catch (Exception) { return method + " takes a " + m.GetParameters()[0].ParameterType.Name + ", not " + arg + "\n"; }
            }
            object result;
            try { result = m.Invoke(script, args); }
            catch (TargetInvocationException e) { return "Exception: " + e.InnerException.Message + "\n"; }
            // An iterator method's body runs only when it is enumerated, so without StartCoroutine
            // a coroutine method would do nothing.
            if (result is IEnumerator) script.StartCoroutine((IEnumerator)result);
            return "";
        }
        return "no method " + method + (arg == null ? "()" : "(" + arg + ")") + " on " + name + "\n";
    }

    // The screen: active texts, sliders, images, canvas groups, lit lights, bodies, sounds.
    static string Show()
    {
        var s = new StringBuilder();
        s.AppendFormat(CultureInfo.InvariantCulture, "-- {0} at {1:F2} s\n", Engine.SceneName, Engine.GameTime);
        // Objects that are inactive in the hierarchy are skipped. One object can print several
        // lines, one for each kind of component it has.
        foreach (GameObject go in Engine.SceneObjects().Where(o => o.activeInHierarchy))
        {
            var text = go.GetComponent<Text>();
            if (text != null) s.AppendFormat("Text {0}: \"{1}\" (size {2}, {3})\n", go.name, text.text, text.fontSize, text.color);
            var mesh = go.GetComponent<TextMesh>();
            if (mesh != null) s.AppendFormat("TextMesh {0}: \"{1}\" (scale {2:F2})\n", go.name, mesh.text, go.transform.localScale.x);
            var field = go.GetComponent<InputField>();
            if (field != null) s.AppendFormat("InputField {0}: \"{1}\"\n", go.name, field.text);
            var slider = go.GetComponent<Slider>();
            if (slider != null) s.AppendFormat("Slider {0}: {1:F2}\n", go.name, slider.value);
            var image = go.GetComponent<Image>();
            var button = go.GetComponent<Button>();
            if (image != null) s.AppendFormat("Image {0}: fill {1:F2}, {2}{3}{4}\n", go.name, image.fillAmount, image.color, image.sprite == null ? "" : ", sprite " + image.sprite.name, button != null && !button.interactable ? ", not interactable" : "");
            var group = go.GetComponent<CanvasGroup>();
            if (group != null) s.AppendFormat("CanvasGroup {0}: alpha {1:F2}\n", go.name, group.alpha);
            var renderer = go.GetComponent<Renderer>();
            // A renderer counts as a light only when its emission colour is not black. Tests look
            // for lines such as "Light LeftSignal".
            if (renderer != null && renderer.material.GetColor("_EmissionColor") != Color.black) s.AppendFormat("Light {0}: {1}\n", go.name, renderer.material.GetColor("_EmissionColor"));
            var body = go.GetComponent<Rigidbody>();
            if (body != null || go.name == "Patient" || go.GetComponent<Camera>() != null) s.AppendFormat("Object {0} at {1}, turned {2}\n", go.name, go.transform.position, go.transform.eulerAngles);
            var source = go.GetComponent<AudioSource>();
            if (source != null && source.isPlaying) s.AppendFormat("Sound playing: {0} (volume {1:F2}, pitch {2:F2})\n", source.clip == null ? go.name : source.clip.name, source.volume, source.pitch);
        }
        // Active clones are counted by name, giving lines such as "Clones BrakeTrack(Clone): 6".
        foreach (var clones in Engine.SceneObjects().Where(o => o.activeInHierarchy && o.name.EndsWith("(Clone)")).GroupBy(o => o.name))
            s.AppendFormat("Clones {0}: {1}\n", clones.Key, clones.Count());
        foreach (string played in AudioSource.Played) s.AppendFormat("Sound played: {0}\n", played);
        // The played list is emptied here, so each show reports only the sounds played since the
        // last show or the last clear.
        AudioSource.Played.Clear();
        s.AppendFormat("Balances: coins {0}, total gold {1}, level {2}, experience {3}\n",
            VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.COIN_CURRENCY), VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.TotalGold),
            VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level), VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Experience));
        return s.ToString();
    }
}

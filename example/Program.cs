// Does Unity's part for the game's scripts, on the stand-ins in stubs/: registers the scenes built in
// code, loads scene 0, runs frames of 1/60 s and passes on the commands typed on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        EngineLoop.Run(2 * EngineLoop.FrameTime);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Commands.Run(line, Console.Out);
    }
}

public static class Commands
{
    /// <summary>
    /// Runs one command; input that the game reads in a frame is held for one frame. When a new
    /// scene came up, it runs its first frame too, so that what is shown has started.
    /// </summary>
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Scene before = SceneManager.GetActiveScene();
        GameObject target = words.Length > 1 ? Named(words[1]) : null;
        float number = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0f;
        switch (words[0])
        {
            case "wait":
                EngineLoop.Run(number);
                break;
            case "click" when target != null && words.Length >= 3:
                Click(target, words[2], words.Length > 3 ? words[3] : null);
                EngineLoop.Step();
                break;
            case "slide" when target != null:
                target.GetComponent<Slider>().value = number;
                EngineLoop.Step();
                break;
            case "swipe" when words.Length == 2:
                // A fifth of the screen in 1/30 s, right or left, then the finger is off.
                float from = words[1] == "right" ? 0.4f : 0.6f;
                Press(from, TouchPhase.Began);
                Press(1f - from, TouchPhase.Ended);
                Input.touches = new Touch[0];
                EngineLoop.Step();
                break;
            case "axis":
                Input.axes["Horizontal"] = number;
                EngineLoop.Step();
                break;
            case "key" when words.Length == 2:
                Input.keys.Add(words[1]);
                EngineLoop.Step();
                Input.keys.Remove(words[1]);
                break;
            case "drive":
                GameManager.carSpeed = number;
                break;
            case "enter" when target != null:
                target.GetComponent<Collider>().SendTriggerEnter(GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>());
                EngineLoop.Step();
                break;
            case "show":
                Show(output);
                break;
            default:
                output.WriteLine("cannot do: " + line);
                break;
        }
        if (SceneManager.GetActiveScene() != before) EngineLoop.Step();
    }

    static void Press(float x, TouchPhase phase)
    {
        Input.touches = new[] { new Touch { position = new Vector2(x * Screen.width, 0.5f * Screen.width), phase = phase } };
        EngineLoop.Step();
    }

    // An active object first; a button may also point at a hidden one, such as a panel it opens.
    static GameObject Named(string name)
    {
        return GameObject.Find(name) ?? SceneManager.GetActiveScene().All().FirstOrDefault(g => g.name == name);
    }

    // A button press: that public method of a script on the object, or of the object itself.
    static void Click(GameObject target, string method, string arg)
    {
        int count = arg == null ? 0 : 1;
        foreach (object receiver in target.GetComponents<MonoBehaviour>().Append<object>(target))
        {
            MethodInfo m = receiver.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
            if (m == null) continue;
            object[] args = count == 0 ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            m.Invoke(receiver, args);
            return;
        }
    }

    /// <summary>
    /// The active scene's name, then each active object with its text or value.
    /// </summary>
    static void Show(TextWriter output)
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject g in SceneManager.GetActiveScene().All().Where(g => g.activeInHierarchy))
        {
            Text text = g.GetComponent<Text>();
            Slider slider = g.GetComponent<Slider>();
            string shown = text != null ? " \"" + text.text.Replace("\n", " | ") + "\"" : slider != null ? " " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) : "";
            output.WriteLine("  " + g.name + shown);
        }
    }
}

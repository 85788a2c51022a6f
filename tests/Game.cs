using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example does: its scenes, the stand-in's frames and its typed commands.
/// </summary>
static class Game
{
    static Game()
    {
        Scenes.Register();
    }

    // A start on the given save folder, or a first start on an empty one.
    public static void Boot(string saves = null)
    {
        Application.persistentDataPath = saves ?? Directory.CreateTempSubdirectory().FullName;
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
        EngineLoop.Run(2 * EngineLoop.FrameTime);
    }

    public static void Menu()
    {
        Boot();
        Do("wait 2.1");
    }

    // Through the loading screen into a stage, up to its first frame.
    public static void Stage(int stage = 0)
    {
        Menu();
        MenuManager.selectedStage = stage;
        Do("click MenuManager ChangeScene Loading");
        while (Scene == "Loading") EngineLoop.Step();
        EngineLoop.Step();
    }

    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Commands.Run(command, output);
        return output.ToString();
    }

    public static string Scene => SceneManager.GetActiveScene().name;
    public static bool Shown(string name) => GameObject.Find(name) != null;
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on fresh PlayerPrefs in a temporary file and runs the game as the host does:
/// its scene builders and its command runner. Fails a test in which a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Output);
        Engine.Reset(prefs);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>A new launch at the scene, on the PlayerPrefs saved so far.</summary>
    protected void Launch(string scene)
    {
        Engine.Reset(prefs);
        Scenes.Start(scene);
    }

    protected void OpenGarage()
    {
        Launch("garage2");
        Run("MenuController.OnBtnPlay", "wait 0.1");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Commands.Run(command);
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds && !condition(); t += 0.1f) Run("wait 0.1");
        return condition();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static int Money => PlayerPrefs.GetInt("PlayerMoney");

    protected static void SaveMoney(int money)
    {
        PlayerPrefs.SetInt("PlayerMoney", money);
        PlayerPrefs.SetString(Utilities.moneyVerifyField, Utilities.Md5Sum(money.ToString()));
    }

    protected int Count(string text) => Output.ToString().Split(text).Length - 1;
}

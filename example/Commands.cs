using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Passes the user's typed input to the game, one command a line, as Unity passes touches to the
/// UI controls wired to the scripts' handlers, and runs the frames.
/// </summary>
public static class Commands
{
    public const float FrameTime = 1f / 30f;

    /// <summary>Runs one command; false when the game should stop.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "quit": return false;
            case "show": Show(arg); return true;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime); i > 0 && !Engine.QuitRequested; i--)
                    Engine.Frame(FrameTime);
                break;
            case "key":
                if (!Enum.TryParse(arg, out KeyCode key)) { Console.WriteLine("No key " + arg); return true; }
                Engine.PressKey(key);
                Engine.Frame(FrameTime);
                break;
            case "close":
                // A dialog's OK, cancel or close button, wired in the scene to the object's SetActive(false).
                GameObject dialog = arg == null ? null : GameObject.Find(arg);
                if (dialog == null) { Console.WriteLine("No active object " + arg + " to close"); return true; }
                dialog.SetActive(false);
                Engine.Frame(FrameTime);
                break;
            case "tilt":
                Engine.SetTilt(float.Parse(arg, CultureInfo.InvariantCulture));
                Engine.Frame(FrameTime);
                break;
            default:
                if (!Press(words[0], arg)) return true;
                Engine.Frame(FrameTime);
                break;
        }
        return !Engine.QuitRequested;
    }

    // The game's scripts and the stand-ins' behaviours (Social2), looked up once.
    static readonly Type[] Scripts = new[] { typeof(GameController).Assembly, typeof(Social2).Assembly }
        .SelectMany(a => a.GetTypes()).Where(t => typeof(MonoBehaviour).IsAssignableFrom(t)).ToArray();

    // Type.Method [arg]: calls the public method on the active component of that type.
    static bool Press(string handler, string arg)
    {
        string[] parts = handler.Split('.');
        Type type = parts.Length == 2 ? Scripts.FirstOrDefault(t => t.Name == parts[0]) : null;
        UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
        if (target == null) { Console.WriteLine("No active " + parts[0] + " for " + handler); return false; }
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null) { Console.WriteLine("No handler " + handler + (arg == null ? "" : " taking an argument")); return false; }
        object[] args = null;
        if (arg != null)
        {
            Type p = method.GetParameters()[0].ParameterType;
            args = new[] { p == typeof(string) ? arg : Convert.ChangeType(arg, p, CultureInfo.InvariantCulture) };
        }
        Engine.Press(target, method, args);
        return true;
    }

    /// <summary>Prints the scene's name and the active objects, those under name if given.</summary>
    public static void Show(string name = null)
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        GameObject root = name == null ? null : GameObject.Find(name);
        foreach (GameObject go in root != null ? new[] { root } : Engine.Roots) Print(go, 0);
    }

    static void Print(GameObject go, int depth)
    {
        Text text = go.GetComponent<Text>();
        Console.WriteLine(new string(' ', 2 * depth) + go.name + (text ? ": \"" + text.text + "\"" : ""));
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1);
    }
}

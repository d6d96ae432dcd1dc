/*
 * Runs one scene from the command line and drives it with input read line by line. Scenes maps
 * each name given in a Scene attribute to its static builder method, found by reflection over this
 * assembly. Main checks the name, then Start resets the engine and loads the scene; the
 * sceneLoaded handler then invokes the matching builder. Each later input line goes to Execute,
 * which turns its first word into engine input followed by steps of 0.02. Click invokes a public
 * method by name on a named object's components, passing at most one converted argument.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Marks a static method that builds one scene's objects in code, as the scene file would.
/// The name is the one given on the command line or loaded by SceneManager.LoadScene.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class SceneAttribute : Attribute
{
    /// <summary>
    /// The key under which Host.Scenes finds the method; AllowMultiple lets one builder carry
    /// several names, as the dialogue and farm builders do.
    /// </summary>
    public string Name;
    public SceneAttribute(string name)
    {
        Name = name;
    }
}

/// <summary>
/// The host's part: builds the scene named on the command line, runs frames and feeds it the
/// input lines a player gives on standard input.
/// </summary>
public static class Host
{
    /// <summary>
    /// Null until Scenes is first read, then filled once and reused.
    /// </summary>
    static Dictionary<string, MethodInfo> scenes;

    public static Dictionary<string, MethodInfo> Scenes
    {
        get
        {
            if (scenes == null)
            {
                scenes = new Dictionary<string, MethodInfo>();
                // Looks at static methods, public and non-public, of every type in this assembly;
                // if two methods claim the same name, the one scanned later wins, because the
                // indexer overwrites rather than adds.
                foreach (Type type in typeof(Host).Assembly.GetTypes())
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        foreach (SceneAttribute scene in method.GetCustomAttributes<SceneAttribute>())
                            scenes[scene.Name] = method;
            }
            return scenes;
        }
    }

    public static int Main(string[] args)
    {
        // A missing or unknown scene name gives exit code 2 and prints the known names in sorted
        // order.
        if (args.Length < 1 || !Scenes.ContainsKey(args[0]))
        {
            Console.WriteLine("usage: dotnet run --project example -- <scene>   scenes: " + string.Join(", ", Scenes.Keys.OrderBy(k => k)));
            return 2;
        }
        Start(args[0]);
        string line;
        // Reading ends when ReadLine returns null at end of input; each kept line is echoed with
        // "> " so the output shows which input caused what follows.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            Execute(line);
        }
        return 0;
    }

    /// <summary>
    /// Resets the engine, builds the scene and lets a later SceneManager.LoadScene build the
    /// loaded scene too, when the host knows it.
    /// </summary>
    public static void Start(string scene)
    {
        EngineHost.Reset();
        EngineHost.productName = Environment.GetEnvironmentVariable("PRODUCT_NAME") ?? EngineHost.productName;
        // Removing before adding keeps exactly one subscription when Start runs more than once;
        // removing a handler that is not subscribed does nothing.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(scene);
        // One step of 0.02 runs after loading, before any input line is read.
        EngineHost.Step(0.02f);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        MethodInfo build;
        // A loaded scene without a registered builder stays empty; the builder is invoked with no
        // instance and no arguments, so it must be static and parameterless.
        if (Scenes.TryGetValue(scene.name, out build))
            build.Invoke(null, null);
    }

    static float F(string s)
    {
        // Invariant culture makes "1.5" parse the same under any system locale; malformed text
        // throws FormatException, which nothing here catches.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static void Execute(string line)
    {
        // Main never passes a blank line, so w[0] exists; a command missing a word it needs throws
        // IndexOutOfRangeException. rest keeps everything after the command word, inner spacing
        // included, for say and mic.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "wait":
                EngineHost.Run(F(w[1]));
                break;
            case "click":
                // Words from the fourth on are joined with single spaces into the one argument;
                // with only three words the argument is null.
                Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                EngineHost.Step(0.02f);
                break;
            case "key":
                // The name must match a KeyCode member as written, since Enum.Parse is called
                // case-sensitively here.
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                EngineHost.Step(0.02f);
                break;
            case "tap":
                EngineHost.Tap(F(w[1]), F(w[2]));
                EngineHost.Step(0.02f);
                EngineHost.Step(0.02f);
                break;
            case "drag":
                EngineHost.MouseDown(F(w[1]), F(w[2]));
                EngineHost.Step(0.02f);
                // Five evenly spaced moves; for "drag 0 0 100 50" they go to (20, 10), (40, 20),
                // (60, 30), (80, 40), (100, 50), each followed by a step, so the last move lands
                // on the release point.
                for (int i = 1; i <= 5; i++)
                {
                    EngineHost.MouseMove(F(w[1]) + (F(w[3]) - F(w[1])) * i / 5, F(w[2]) + (F(w[4]) - F(w[2])) * i / 5);
                    EngineHost.Step(0.02f);
                }
                EngineHost.MouseUp(F(w[3]), F(w[4]));
                EngineHost.Step(0.02f);
                break;
            case "say":
                // say and mic run no step of their own; a following wait lets frames pass.
                EngineHost.Say(rest);
                break;
            case "mic":
                EngineHost.SetMicrophoneWav(rest);
                break;
            case "prefs":
                foreach (KeyValuePair<string, string> pair in PlayerPrefs.All())
                    Console.WriteLine("[Prefs] " + pair.Key + " = " + pair.Value);
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
    }

    /// <summary>
    /// A UI button's OnClick: calls the public method on the object's component that has it.
    /// </summary>
    public static void Click(string objectName, string methodName, string argument)
    {
        // A null result prints a message and returns without stepping here; Execute still steps
        // afterwards.
        GameObject go = GameObject.Find(objectName);
        if (go == null)
        {
            Console.WriteLine("no active object " + objectName);
            return;
        }
        foreach (Component component in go.GetComponents<Component>())
        {
            // Components are tried in GetComponents order; on each, the first public instance
            // method with this name whose count of non-optional parameters is at most the number
            // of arguments given (0 or 1) is taken.
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= (argument == null ? 0 : 1));
            if (method == null)
                continue;
            ParameterInfo[] ps = method.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                // Only the first parameter receives the argument: a string goes through as is,
                // other types via Convert.ChangeType, so "3" becomes the int 3; every other
                // parameter gets its declared default.
                if (i == 0 && argument != null)
                    values[i] = ps[i].ParameterType == typeof(string) ? argument : Convert.ChangeType(argument, ps[i].ParameterType, CultureInfo.InvariantCulture);
                else
                    values[i] = ps[i].DefaultValue;
            }
            // An exception thrown inside the invoked method is printed to standard error and the
            // run continues; a failed conversion in ChangeType is not caught here.
            try { method.Invoke(component, values); }
            catch (TargetInvocationException e) { Console.Error.WriteLine("Exception: " + e.InnerException); }
            // Stops after the first component with a match, so the message below appears only when
            // no component has one.
            return;
        }
        Console.WriteLine("no method " + methodName + " on " + objectName);
    }
}

/*
 * Starts the game as Unity would: registers the scenes, opens the start menu and runs the player loop on
 * commands typed on standard input. After each command it prints the scene and the objects worth seeing.
 *   click <method> [arg]   calls a public method on the first active script that has it, as a button would
 *   key <KeyCode> [frames] holds a key for that many frames (1 by default) and runs them
 *   wait <frames>          runs frames
 *   save | load            Persistance.Save and Persistance.Load
 *   quit                   ends the example
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        var quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene("StartMenu");
        Engine.Frame();
        Print();

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var frames = words.Length > 2 && int.TryParse(words[2], out var n) ? n : 1;
            switch (words[0])
            {
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    Run(1);
                    break;
                case "key":
                    Input.Hold(Enum.Parse<KeyCode>(words[1]), frames);
                    Run(frames);
                    break;
                case "wait":
                    Run(int.Parse(words[1]));
                    break;
                case "save":
                    Try("save", Persistance.Save);
                    break;
                case "load":
                    Try("load", Persistance.Load);
                    Run(1);
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine($"unknown command: {line}");
                    continue;
            }

            Print();
        }

        if (quit) Console.WriteLine("the game quit");
    }

    private static void Run(int frames)
    {
        for (var i = 0; i < frames; i++) Engine.Frame();
    }

    // Runs a command's call, printing its error instead of ending the example.
    private static void Try(string command, Action call)
    {
        try
        {
            call();
        }
        catch (Exception e)
        {
            Console.WriteLine($"{command}: {e.Message}");
        }
    }

    private static void Click(string method, string argument)
    {
        foreach (var script in Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            var info = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (info == null || info.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly) continue;
            try
            {
                info.Invoke(script, info.GetParameters().Length == 0 ? null : new object[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"{method}: {e.InnerException?.Message}");
            }

            return;
        }

        Console.WriteLine($"no active script has {method}");
    }

    private static void Print()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name} at {Time.time:F2}s{(Time.timeScale == 0 ? ", paused" : "")}");
        foreach (var g in Engine.SceneObjects.Where(g => g.activeInHierarchy &&
                     (g.GetComponent<MonoBehaviour>() != null || g.GetComponent<Canvas>() != null || g.GetComponent<SpriteRenderer>() != null)))
        {
            var text = $"  {g.name} {(Vector2)g.transform.position}";
            if (g.GetComponent<Health>() is { } health) text += $" hp {health.hitpoints}";
            if (g.transform.parent != null) text += $" in {g.transform.parent.name}";
            if (g.GetComponent<Canvas>() is { } canvas) text += canvas.enabled ? " canvas on" : " canvas off";
            if (g.GetComponent<SpriteRenderer>() is { enabled: false }) text += " hidden";
            Console.WriteLine(text);
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's scenes and runs them frame by frame.
public static class Play
{
    static Play() => Scenes.Register();

    public static void Load(string scene)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // Level1, where Albin starts at (0, 0.5) on the ground.
    public static Albin Level1()
    {
        Load("Level1");
        return Find<Albin>();
    }

    public static void Frames(int count)
    {
        for (var i = 0; i < count; i++) Engine.Frame();
    }

    public static void Seconds(float seconds) => Frames((int)Math.Round(seconds / Time.fixedDeltaTime));

    // Runs frames until the condition holds, for at most the given seconds, and says whether it held.
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (var i = 0; i < seconds / Time.fixedDeltaTime && !condition(); i++) Engine.Frame();
        return condition();
    }

    public static void Key(KeyCode key, int frames = 1)
    {
        Input.Hold(key, frames);
        Frames(frames);
    }

    public static T Find<T>(string name = null) where T : Component =>
        Engine.SceneObjects.Where(g => name == null || g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);

    public static T Get<T>(object target, string field)
    {
        for (var type = target.GetType(); ; type = type.BaseType)
            if (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is { } info)
                return (T)info.GetValue(target);
    }

    public static void Teleport(Component body, float x, float y)
    {
        body.transform.position = new Vector3(x, y);
        body.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}

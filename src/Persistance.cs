/*
 * Saves the player object and the active scene name as JSON to Albin.txt in the process's current
 * working directory. Load reads that file back and opens the saved scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;



public static class Persistance
{
    public static void Save()
    {
        var save = new SaveFile(Object.FindObjectOfType<Albin>(),  SceneManager.GetActiveScene().name );
        Object.FindObjectOfType<Albin>().SaveToJson();
        
        // FileMode.Create truncates any existing file, so each Save replaces the previous one.
        using var fs = File.Open(Path.Combine(System.Environment.CurrentDirectory,"Albin.txt"), FileMode.Create,
            FileAccess.Write, FileShare.ReadWrite);
        using StreamWriter writer = new StreamWriter(fs);
        writer.Write(JsonUtility.ToJson(save));
    }

    public static void Load()
    {
        var path = Path.Combine(System.Environment.CurrentDirectory,"Albin.txt");

        // With no save file, Load does nothing and the current scene stays.
        if (!File.Exists(path))
        {
            return;
        }

        using var reader = new StreamReader(path);
        var data = reader.ReadToEnd();
        var save = JsonUtility.FromJson<SaveFile>(data);
        SceneManager.LoadScene(save.scene);
    }

    public static string LoadConfig()
    {
        return null;
    }
}

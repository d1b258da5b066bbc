using System.IO;
using AlbinBehaviour;
using Environment;
using Extension;
using Routines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MiscTests
{
    [Fact]
    public void SaveWritesAlbinAndTheSceneAndLoadReturnsToThatScene()
    {
        Play.Load("Level2");
        var albin = Play.Find<Albin>();
        Persistance.Save();
        Assert.Equal($"{{\"albin\":{{\"instanceID\":{albin.GetInstanceID()}}},\"scene\":\"Level2\"}}", File.ReadAllText("Albin.txt"));
        Assert.Contains("\"moveSpeed\":5", albin.SaveToJson());

        Play.Load("StartMenu");
        Persistance.Load();
        Play.Frames(1);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);

        File.Delete("Albin.txt");
        Persistance.Load();
        Play.Frames(1);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SoundsPlayAtARandomPitchAndKeepGoingOnlyWhileWanted()
    {
        AudioSource sound = null;
        Play.Build(() => sound = Scenes.NewSound(Scenes.Make("Sound", 0, 0), 0.5f));
        sound.HandleSoundEffectPlay();
        Assert.InRange(sound.pitch, 0.8f, 1.2f);
        Assert.True(sound.isPlaying);

        Play.Seconds(0.3f);
        sound.HandlePlayContinousSound(false);
        Play.Seconds(0.3f);
        Assert.False(sound.isPlaying);
        sound.HandlePlayContinousSound(() => true);
        Assert.True(sound.isPlaying);
        sound.HandlePlayContinousSound(() => false);
        Assert.False(sound.isPlaying);
        sound.HandlePlayContinousSound(false);
        sound.HandlePlayContinousSound(true);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void TheButtonTurnsOnAndOffThePickerCallsItsEventAndSlowUpdateRepeats()
    {
        Play.Load("Level1");
        var button = Play.Find<AlbinButton>();
        Play.Find<RandomSpritePicker>().PickSprite();
        Assert.False(button.ButtonOn.enabled);
        button.Enable();
        Assert.True(button.ButtonOn.enabled);
        button.Disable();
        Assert.False(button.ButtonOn.enabled);

        var calls = 0;
        button.StartCoroutine(button.SlowUpdate(() => calls++, 0.5f));
        Assert.Equal(1, calls);
        Play.Seconds(1.02f);
        Assert.Equal(3, calls);
    }

    [Fact]
    public void APlatformTurnsAtItsEndsAndWaitsForTheSlowerOneOfItsGroup()
    {
        MovingPlatform fast = null;
        WaypointGroup bent = null;
        Play.Build(() =>
        {
            var group = Scenes.Make("Group", 0, 0).AddComponent<PlatformGroupController>();
            MovingPlatform Platform(string name, params float[] xs)
            {
                var path = Scenes.Make(name + "Path", 0, 0);
                foreach (var x in xs) Scenes.Make("Waypoint", x, 0, path.transform);
                return Scenes.Make(name, xs[0], 0, group.transform).With<MovingPlatform>("waypoints", path.AddComponent<WaypointGroup>());
            }

            fast = Platform("Fast", 0, 2, 4);
            Platform("Slow", 10, 12);
            bent = Scenes.Make("Bent", 0, 0).AddComponent<WaypointGroup>();
            foreach (var (x, y) in new[] { (0, 0), (3, 4), (3, 0) }) Scenes.Make("Waypoint", x, y, bent.transform);
        });

        Assert.Equal(9f, bent.mDistance);
        Play.Seconds(1.5f);
        Assert.Equal(2f, fast.transform.position.x, 1);
        Assert.True(fast.isAtTarget);
        Play.Seconds(2);
        Assert.Equal(4f, fast.transform.position.x, 1);
        Play.Seconds(2);
        Assert.Equal(2f, fast.transform.position.x, 1);
    }
}

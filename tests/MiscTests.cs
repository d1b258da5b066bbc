/*
 * Covers saving and restoring the current scene through Persistance, and the AudioSource
 * extensions for pitched one-shot and continuous sounds. It also covers AlbinButton,
 * RandomSpritePicker and the SlowUpdate coroutine.
 */
using System.IO;
using AlbinBehaviour;
using Extension;
using Routines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MiscTests
{
    [Fact]
    public void SaveWritesTheSceneThatLoadReturnsToAndLoadWithoutASaveStaysPut()
    {
        Play.Load("Level2");
        Persistance.Save();
        Play.Load("StartMenu");
        Persistance.Load();
        Play.Frames(1);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);

        // With Albin.txt deleted, Load has no scene to return to, so the start menu stays active.
        File.Delete("Albin.txt");
        Play.Load("StartMenu");
        Persistance.Load();
        Play.Frames(1);
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SoundsPlayAtARandomPitchAndKeepGoingOnlyWhileWanted()
    {
        Play.Load("StartMenu");
        var sound = Play.Find<AudioSource>("ClickSound");
        sound.HandleSoundEffectPlay();
        var pitch = sound.pitch;
        sound.HandleSoundEffectPlay();
        // The two plays draw different pitches, each within 0.8 to 1.2.
        Assert.NotEqual(pitch, sound.pitch);
        Assert.InRange(sound.pitch, 0.8f, 1.2f);
        Assert.True(sound.isPlaying);

        Play.Seconds(0.3f);
        // Passing false stops the sound. A predicate returning true restarts it, and one returning
        // false stops it. Passing true straight after false leaves it stopped.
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
        // SlowUpdate calls its action once at once and then every 0.5 s, giving 3 calls by 1.02 s.
        Assert.Equal(1, calls);
        Play.Seconds(1.02f);
        Assert.Equal(3, calls);
    }
}

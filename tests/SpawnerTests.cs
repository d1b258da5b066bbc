using System.Linq;
using UnityEngine;
using Xunit;

// Water waves pooled by an ObjectPooler that a SpawnerController lets spawn.
public class SpawnerTests
{
    private static ObjectPooler Spawner(float albinX, bool activeOnLeft, bool domain, params object[] fields)
    {
        ObjectPooler pooler = null;
        Play.AlbinOnGround(albinX, () => pooler = Scenes.NewSpawner("Spawner", 10, domain ? 20 : 0, activeOnLeft,
            domain ? Scenes.Make("Border", 20, 0).transform : null, fields));
        return pooler;
    }

    private static int Waves() => Engine.SceneObjects.Count(g => g.name == "Wave(Clone)" && g.activeSelf);

    [Fact]
    public void ASpawnerOnAlbinsSideSpawnsAWaveEachIntervalThatHurtsAlbinOnItsWayUntilThePoolRunsDry()
    {
        var pooler = Spawner(2, true, false, "size", 2, "interval", 1f, "animationStartOffset", 0.2f);
        var albin = Play.Find<Albin>();
        Play.Seconds(1.3f);
        Assert.Equal(1, Waves());
        Assert.True(pooler.current.transform.position.x < 10);
        Play.Seconds(1.2f);
        Assert.Equal(2, Waves());

        Play.Seconds(2);
        Assert.True(albin.health.hitpoints < 3);
        Assert.Equal(0, Waves());
        Assert.Null(pooler.current);
        Play.Teleport(albin, 12, 0.5f);
        Play.Frames(1);
        Assert.False(Play.Get<bool>(pooler, "canSpawn"));
    }

    [Fact]
    public void ADomainSpawnerSpawnsWhenItsLastWaveIsGoneOnlyWhileAlbinIsInTheDomain()
    {
        var pooler = Spawner(12, false, true, "size", 1, "usePredicate", true, "predicateDelay", 0.5f, "loop", true);
        var albin = Play.Find<Albin>();
        Play.Seconds(0.6f);
        Assert.Equal(1, Waves());
        Play.Seconds(2.2f);
        Assert.Equal(0, Waves());
        Play.Seconds(0.5f);
        Assert.Equal(1, Waves());
        Assert.True(pooler.current.transform.position.x < 13);

        Play.Teleport(albin, 25, 0.5f);
        Play.Seconds(3);
        Assert.Equal(0, Waves());
        Play.Teleport(albin, 5, 0.5f);
        Play.Seconds(1);
        Assert.Equal(0, Waves());
    }
}

/*
 * Checks Level3's two wave spawners by loading the scene with the wolf deactivated, advancing
 * frames by time and counting active wave clones in x ranges. Both tests read each spawner's
 * current pooled object to see when a wave is out or gone.
 */
using System.Linq;
using Enemies;
using UnityEngine;
using Xunit;

// Level3's water waves, pooled by the spawners, with the wolf left out.
public class SpawnerTests
{
    private static Albin Level3()
    {
        Play.Load("Level3");
        Play.Find<BigBadWolf>().gameObject.SetActive(false);
        return Play.Find<Albin>();
    }

    /// <summary>
    /// Pooled waves stay in the scene when inactive, so only active clones inside the inclusive
    /// range count.
    /// </summary>
    private static int Waves(float from, float to) => Engine.SceneObjects.Count(g =>
        g.name == "Wave(Clone)" && g.activeSelf && g.transform.position.x >= from && g.transform.position.x <= to);

    [Fact]
    public void ASpawnerSpawnsAtItsIntervalWhileAlbinIsOnItsSideAndADomainSpawnerWhenItsLastWaveIsGoneWhileHeIsInside()
    {
        var albin = Level3();
        var water = Play.Find<ObjectPooler>("WaterSpawner");
        var domain = Play.Find<ObjectPooler>("DomainSpawner");
        // After 3.3 seconds one wave sits between x 34 and 56, and after 3.2 more there are two.
        Play.Seconds(3.3f);
        Assert.Equal(1, Waves(34, 56));
        Play.Seconds(3.2f);
        Assert.Equal(2, Waves(34, 56));
        Assert.Equal(0, Waves(14, 31));
        var last = water.current;
        // Past x 56, the water spawner's current object must not change for 4 seconds.
        Play.Teleport(albin, 57, 0.5f);
        Play.Seconds(4);
        Assert.Equal(last, water.current);

        Play.Teleport(albin, 25, 0.5f);
        Assert.True(Play.Until(() => domain.current.activeSelf, 1.5f));
        Assert.Equal(1, Waves(14, 31));
        Assert.True(Play.Until(() => !domain.current.activeSelf, 3.5f));
        // With its wave gone, the domain spawner stays idle until Albin is placed inside again.
        Play.Seconds(1.5f);
        Assert.False(domain.current.activeSelf);
        Play.Teleport(albin, 25, 0.5f);
        Assert.True(Play.Until(() => domain.current.activeSelf, 1.5f));
    }

    [Fact]
    public void AWaterWaveRunsToItsWaypointHurtingAlbinOnItsWayAndThenGoes()
    {
        var albin = Level3();
        Play.Teleport(albin, 40, 0.5f);
        var pooler = Play.Find<ObjectPooler>("WaterSpawner");
        Assert.True(Play.Until(() => pooler.current.activeSelf, 4));
        var wave = pooler.current;
        Assert.True(Play.Until(() => albin.health.hitpoints < 3, 4));
        // The hit must land near x 40 to 41.1, and the wave later disappears near x 35.
        Assert.InRange(wave.transform.position.x, 40, 41.1f);
        Assert.True(Play.Until(() => !wave.activeSelf, 2));
        Assert.InRange(wave.transform.position.x, 35, 35.6f);
    }
}

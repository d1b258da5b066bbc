using System.Collections;
using System.Linq;
using Enemies;
using Projectiles;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    private static T EnemyAt<T>(float albinX, float enemyX = 0) where T : Enemy
    {
        T enemy = null;
        Play.AlbinOnGround(albinX, () => enemy = Scenes.NewEnemy<T>(typeof(T).Name, enemyX, enemyX - 2, enemyX + 2));
        return enemy;
    }

    [Fact]
    public void AnEnemyWalksItsWaypointsThenChasesAlbinInRangeAndHurtsHimOnContact()
    {
        var infuit = EnemyAt<Infuit>(-25);
        infuit.attackInterval = 100;
        float min = 0, max = 0;
        for (var i = 0; i < 400; i++)
        {
            Play.Frames(1);
            min = System.Math.Min(min, infuit.transform.position.x);
            max = System.Math.Max(max, infuit.transform.position.x);
        }

        Assert.InRange(min, -2.5f, -1.9f);
        Assert.InRange(max, 1.9f, 2.5f);

        var albin = Play.Find<Albin>();
        Play.Teleport(albin, 4.6f, 0.5f);
        Play.Seconds(3);
        Assert.True(infuit.foeRegistered);
        Assert.Equal(2, albin.health.hitpoints);
    }

    [Fact]
    public void AnEnemyJumpsEachGapOnItsWay()
    {
        Ekonom ekonom = null;
        Play.Build(() =>
        {
            Scenes.Common(25, 0, 200);
            Scenes.NewGround(-30, -6);
            Scenes.NewGround(-4.5f, -1.5f);
            Scenes.NewGround(0, 30);
            ekonom = Scenes.NewEnemy<Ekonom>("Ekonom", 1, -20, -25);
        });

        Play.Seconds(8);
        Assert.True(ekonom.transform.position.x < -7);
        Assert.Equal(0.5f, ekonom.transform.position.y, 1);
    }

    [Fact]
    public void AnEnemyOutOfHitpointsDiesWithASoundAndDisappears()
    {
        var dateit = EnemyAt<Dateit>(-25);
        Play.Seconds(0.6f);
        dateit.health.TakeDamage(2, Vector2.zero);
        Assert.True(Play.Get<AudioSource>(dateit, "enemyDeathSound").isPlaying);
        Assert.Equal(0, dateit.damage);
        Play.Seconds(0.4f);
        Assert.True(dateit.gameObject.activeSelf);
        Play.Seconds(0.2f);
        Assert.False(dateit.gameObject.activeSelf);
    }

    // Albin stands in reach of the enemy's attack point but apart from it: only the attack can hurt him.
    private static void AttacksFromWhereItStands<T>() where T : Enemy
    {
        var enemy = EnemyAt<T>(-1.45f);
        if (enemy is Dateit) Scenes.Box(Scenes.Make("Reach", 0, 0, enemy.transform), 3, 1, true);
        var albin = Play.Find<Albin>();
        Play.Seconds(0.4f);
        Assert.True(enemy.transform.position.x > -0.4f);
        Assert.Equal(3, albin.health.hitpoints);
        Play.Seconds(0.2f);
        Assert.Equal(2, albin.health.hitpoints);
    }

    [Fact]
    public void EkonomAttacksAlbinInItsReach() => AttacksFromWhereItStands<Ekonom>();

    [Fact]
    public void DateitAttacksWhenAlbinEntersItsReach() => AttacksFromWhereItStands<Dateit>();

    private static Infuit InfuitAt(float albinX, int damage = 1, float timeToLive = 3)
    {
        Infuit infuit = null;
        Play.AlbinOnGround(albinX, () =>
        {
            infuit = Scenes.NewInfuit(0);
            Engine.Set(infuit, "acceleration", 0f);
            Engine.Set(infuit.projectilePooler.gObj, "damage", damage);
            infuit.projectilePooler.gObj.timeToLive = timeToLive;
        });
        return infuit;
    }

    [Fact]
    public void InfuitOpensItsPoolerAndShootsAProjectileThatHurtsAlbinAndReturnsToThePool()
    {
        var infuit = InfuitAt(-4);
        var animator = infuit.GetComponentInChildren<Animator>();
        Play.Seconds(2.1f);
        Assert.True(animator.GetBool(Animator.StringToHash("Open")));
        Play.Seconds(0.2f);
        var projectile = infuit.projectilePooler.current;
        Assert.True(projectile.gameObject.activeSelf);
        Assert.True(projectile.rb.velocity.x < 0);
        Assert.False(animator.GetBool(Animator.StringToHash("Open")));

        Play.Seconds(0.2f);
        Assert.Equal(2, Play.Find<Albin>().health.hitpoints);
        Play.Seconds(0.3f);
        Assert.False(projectile.gameObject.activeSelf);
        Play.Seconds(4);
        Assert.Contains(infuit.projectilePooler.current, new[] { projectile });
    }

    [Fact]
    public void AProjectileWithoutDamageStopsOnAHitAndGoesOnlyWhenItsTimeIsUp()
    {
        var infuit = InfuitAt(-4, 0, 1);
        Play.Seconds(2.6f);
        var projectile = infuit.projectilePooler.current;
        Assert.Equal(3, Play.Find<Albin>().health.hitpoints);
        Assert.Equal(Vector2.zero, projectile.rb.velocity);
        Assert.True(projectile.gameObject.activeSelf);
        Play.Seconds(1);
        Assert.False(projectile.gameObject.activeSelf);
    }

    [Fact]
    public void GetNextWaypointTurnsAtTheEndsAndHoldsTheFirstWhileChasingOrWithOne()
    {
        var ekonom = EnemyAt<Ekonom>(-25);
        int Next()
        {
            Play.Call(ekonom, "GetNextWaypoint");
            return Play.Get<int>(ekonom, "WaypointIdx");
        }

        Engine.Set(ekonom, "WaypointIdx", 0);
        Assert.Equal(new[] { 1, 0, 1 }, new[] { Next(), Next(), Next() });
        ekonom.foeRegistered = true;
        Assert.Equal(0, Next());
        ekonom.foeRegistered = false;
        ekonom.wg.mWaypoints.RemoveAt(1);
        Engine.Set(ekonom, "WaypointIdx", 0);
        Assert.Equal(0, Next());
    }

    private static BigBadWolf WolfOver(float albinX)
    {
        BigBadWolf wolf = null;
        Play.AlbinOnGround(albinX, () => wolf = Scenes.NewWolf(Play.Find<Albin>(), 20, 25));
        return wolf;
    }

    [Fact]
    public void TheWolfHoversAboveAlbinDivesAtHimAndLeavesAtTheEndOfItsDomain()
    {
        var wolf = WolfOver(10);
        wolf.primaryAttackWeight = wolf.secondaryAttackWeight = 10;
        var albin = Play.Find<Albin>();
        Play.Seconds(4);
        Assert.InRange(wolf.transform.position.x, 9, 11);
        Assert.InRange(wolf.transform.position.y, 2.5f, 4.5f);
        Play.Seconds(4);
        Assert.True(albin.health.hitpoints < 3);

        var hover = Scenes.Make("Hover", 0, 0).AddComponent<VultureHover>();
        hover.hoverEvent.AddListener(wolf.SortOfHoverThingMaybe);
        wolf.minDistanceToGround = 3;
        hover.Hover();
        Assert.Equal(2.8f, wolf.minDistanceToGround);

        Play.Teleport(albin, 28, 0.5f);
        Play.Seconds(6);
        Assert.Equal(30f, wolf.minDistanceToGround);
        Assert.False(wolf.canAttack);
    }

    [Fact]
    public void TheWolfChoosesItsAttackByTheWeightsAndSweepsAnArcOnAlbinsCircle()
    {
        var wolf = WolfOver(10);
        wolf.primaryAttackWeight = wolf.secondaryAttackWeight = 5;
        Assert.Contains("PrimaryAttack", Play.Call(wolf, "ChooseAttack").GetType().Name);
        Assert.Equal(4, wolf.primaryAttackWeight);
        wolf.primaryAttackWeight = -2;
        wolf.secondaryAttackWeight = -3;
        Assert.Contains("SecondaryAttack", Play.Call(wolf, "ChooseAttack").GetType().Name);
        Assert.Equal(-2, wolf.secondaryAttackWeight);

        var (start, centre, end) = ((Vector2, Vector2, Vector2))Play.Call(wolf, "CreateArc");
        Assert.Equal(new Vector2(10, 3.1f), centre);
        Assert.Equal(3f, Vector2.Distance(start, centre), 3);
        Assert.Equal(3f, Vector2.Distance(end, centre), 3);
        Assert.Equal(new Vector2(4, 0), end - start);
        Assert.True(start.y < centre.y);
    }

    [Fact]
    public void AResetGivesEnemiesTheirHealthBackAndSendsTheWolfToItsRespawnPoint()
    {
        BigBadWolf wolf = null;
        Ekonom ekonom = null;
        Play.AlbinOnGround(-10, () =>
        {
            wolf = Scenes.NewWolf(Play.Find<Albin>(), 20, 25);
            ekonom = Scenes.NewEnemy<Ekonom>("Ekonom", 10, 8, 12);
        });
        ekonom.health.TakeDamage(1, Vector2.zero);
        wolf.health.TakeDamage(1, Vector2.zero);

        Play.Find<Enemies.EnemyController>().ResetEnemyHealth();
        Assert.Equal(2, ekonom.health.hitpoints);
        Play.Seconds(1.1f);
        Assert.Equal(new Vector3(20, 5), wolf.transform.position);
        Assert.False(wolf.gameObject.activeSelf);
    }
}

/*
 * Plays the enemies against a live Albin, covering patrols, chases, attacks, projectiles, hurting,
 * dying and the abyss. Tests steer outcomes by teleporting Albin and editing enemy fields such as
 * knockbackMultiplier, attackInterval or the attack weights. They then poll with Play.Until, whose
 * time limit bounds each wait. Loops sample positions every frame to find the extremes of a path,
 * rather than trusting a single moment.
 */
using System.Collections.Generic;
using System.Linq;
using Enemies;
using Projectiles;
using UnityEngine;
using Xunit;

// Level2's Ekonom, Dateit and Infuit, and Level3's wolf.
public class EnemyTests
{
    /// <summary>
    /// The hash of the animator parameter is computed once and reused for every GetBool poll of the
    /// Infuit's animator.
    /// </summary>
    private static readonly int Open = Animator.StringToHash("Open");

    [Fact]
    public void AnEnemyWalksItsPathJumpingTheBlockAndTheGapAndChasesAlbinInRangeToHurtHimOnContact()
    {
        Play.Load("Level2");
        var albin = Play.Find<Albin>();
        var ekonom = Play.Find<Ekonom>();
        // Once its chase has reached Albin's x, the Ekonom heads for its first waypoint (x 8) again.
        Assert.True(Play.Until(() => { Play.Teleport(albin, ekonom.transform.position.x, 3); return ekonom.foeRegistered; }, 1));
        Play.Teleport(albin, ekonom.transform.position.x, 3);
        Play.Frames(1);
        // At x 0 Albin is out of the chase, so a second later the Ekonom must be back below x 8.5.
        Play.Teleport(albin, 0, 0.5f);
        Play.Seconds(1);
        Assert.True(ekonom.transform.position.x < 8.5f);

        // A third waypoint, at x 27: from it the Dateit walks back to its first.
        var dateit = Play.Find<Dateit>();
        // Appending a Waypoint transform to mWaypoints extends the Dateit's path while the level
        // runs.
        dateit.wg.mWaypoints.Add(Scenes.Make("Waypoint", 27, 0.5f).transform);
        // The seeds are set so that each extreme changes only when the Dateit actually passes it.
        // back starts at 31 and only falls on the return leg.
        float min = 26, max = 26, lowest = 1, back = 31;
        for (var i = 0; i < 600; i++)
        {
            Play.Frames(1);
            min = System.Math.Min(min, dateit.transform.position.x);
            max = System.Math.Max(max, dateit.transform.position.x);
            lowest = System.Math.Min(lowest, dateit.transform.position.y);
            // back keeps the smallest x seen after max has passed 30.5, which proves the Dateit
            // walked back and did not stop at the far end.
            if (max > 30.5f) back = System.Math.Min(back, dateit.transform.position.x);
        }

        // 22.5 to 23.5 and 30.5 to 31.5 are the path's turning points. A lowest y above 0.4 means
        // it crossed the gap without falling in.
        Assert.InRange(min, 22.5f, 23.5f);
        Assert.True(back < 23.5f);
        Assert.InRange(max, 30.5f, 31.5f);
        Assert.True(lowest > 0.4f);

        var infuit = Play.Find<Infuit>();
        // A long attackInterval keeps the Infuit's own attack out of the way while it chases.
        infuit.attackInterval = 100;
        Play.Teleport(albin, 41, 0.5f);
        Assert.True(Play.Until(() => albin.health.hitpoints < 3, 3));
        Assert.True(infuit.foeRegistered);
        // Albin ends up 0 to 1.1 to the right of the Infuit, so it reached him before the hit.
        Assert.InRange(albin.transform.position.x - infuit.transform.position.x, 0, 1.1f);
    }

    [Fact]
    public void EnemiesAreHurtWithAKnockbackAndAFlashAndOutOfHitpointsDieWithASoundAndDisappear()
    {
        Play.Load("Level2");
        Play.Seconds(0.6f);
        var ekonom = Play.Find<Ekonom>();
        // The hit comes from 1 unit to the left, so the knockback pushes the Ekonom to the right.
        ekonom.health.TakeDamage(1, ekonom.transform.position + new Vector3(-1, 0));
        var alphas = new HashSet<float>();
        // Twenty frames of sampling must yield exactly the two flash alphas, 0.2 and 1.
        for (var i = 0; i < 20; i++)
        {
            Play.Frames(1);
            alphas.Add(ekonom.representation.color.a);
        }

        Assert.Equal(new HashSet<float> { 0.2f, 1f }, alphas);
        Assert.True(ekonom.GetComponent<Rigidbody2D>().velocity.x > 0);

        // An enemy without knockback moves again after a hit.
        var dateit = Play.Find<Dateit>();
        // With knockbackMultiplier at 0 there is no push, yet movement must still return within
        // 0.6 s of the hit.
        dateit.knockbackMultiplier = 0;
        dateit.health.TakeDamage(1, Vector2.zero);
        Play.Seconds(0.6f);
        Assert.False(dateit.disableMovement);

        Play.Seconds(0.2f);
        var enemies = new Enemy[] { ekonom, dateit, Play.Find<Infuit>() };
        // Each enemy takes damage equal to its remaining hitpoints, which drops it to 0.
        foreach (var enemy in enemies) enemy.health.TakeDamage(enemy.health.hitpoints, Vector2.zero);
        Assert.All(enemies, enemy => Assert.True(Play.Get<AudioSource>(enemy, "enemyDeathSound").isPlaying));
        // A damage of 0 marks every dying enemy.
        Assert.All(enemies, enemy => Assert.Equal(0, enemy.damage));
        // The dying Ekonom, knocked back into Albin, doesn't hurt him.
        var albin = Play.Find<Albin>();
        Play.Teleport(albin, ekonom.transform.position.x + 0.9f, 0.5f);
        Play.Frames(2);
        // A hit on Albin sets disableMovement, so a false value here means he was not hurt.
        Assert.False(albin.disableMovement);
        Play.Seconds(0.6f);
        // 0.6 s after death, every enemy's GameObject is inactive.
        Assert.All(enemies, enemy => Assert.False(enemy.gameObject.activeSelf));
    }

    [Fact]
    public void TheDateitAttacksWhenAlbinEntersItsReachAndTheEkonomTurnsToHimAndHurtsHimWithItsSwing()
    {
        Play.Load("Level2");
        var albin = Play.Find<Albin>();
        var dateit = Play.Find<Dateit>();
        var ekonom = Play.Find<Ekonom>();
        // At x 19.84, on the ground, Albin stands where the Dateit's path brings him into its
        // reach.
        Play.Teleport(albin, 19.84f, 0.5f);
        Assert.True(Play.Until(() => dateit.canAttack, 3));
        // When the Dateit becomes ready it is 1.5 to 2.05 to Albin's right. When the hit lands it
        // is 1.05 to 1.8 away, so it closes in while attacking.
        Assert.InRange(dateit.transform.position.x - albin.transform.position.x, 1.5f, 2.05f);
        Assert.True(Play.Until(() => albin.health.hitpoints < 3, 1));
        Assert.InRange(dateit.transform.position.x - albin.transform.position.x, 1.05f, 1.8f);

        Assert.True(Play.Until(() => albin.health.hitpoints < 2, 3));
        // A localScale.x of -1 is the Ekonom turned toward Albin, who stands 1.05 to 1.8 to its
        // right when the swing lands.
        Assert.Equal(-1f, ekonom.transform.localScale.x);
        Assert.InRange(albin.transform.position.x - ekonom.transform.position.x, 1.05f, 1.8f);
    }

    [Fact]
    public void TheInfuitOpensItsPoolerAndShootsProjectilesThatHurtAlbinSpareItAndGoBackToThePool()
    {
        Play.Load("Level2");
        var albin = Play.Find<Albin>();
        var infuit = Play.Find<Infuit>();
        var pooler = infuit.projectilePooler;
        var animator = infuit.GetComponentInChildren<Animator>();
        Play.Seconds(2);
        // The test waits for the Infuit to turn to a negative scale, then places Albin 3 units to
        // its left.
        Assert.True(Play.Until(() => infuit.transform.localScale.x < 0, 3));
        Play.Teleport(albin, infuit.transform.position.x - 3, 0.5f);
        // Open rises as the pooler opens. 0.22 s later a projectile is active and moving left, and
        // Open is cleared.
        Assert.True(Play.Until(() => animator.GetBool(Open), 1));
        Play.Seconds(0.22f);
        // The test takes pooler.current to be the projectile just fired.
        var projectile = pooler.current;
        Assert.True(projectile.gameObject.activeSelf);
        Assert.True(projectile.rb.velocity.x < 0);
        Assert.False(animator.GetBool(Open));

        Assert.True(Play.Until(() => albin.health.hitpoints == 2, 0.5f));
        // The Infuit keeps its 2 hitpoints, so its projectile spares it.
        Assert.Equal(2, infuit.health.hitpoints);
        Assert.True(Play.Until(() => !projectile.gameObject.activeSelf, 0.5f));
        // Albin is teleported back before each wait, because a hit knocks him away. The second
        // shot uses a different pooled projectile. After that one returns, the third shot reuses
        // the first, so the pool cycles.
        Play.Teleport(albin, infuit.transform.position.x - 3, 0.5f);
        Assert.True(Play.Until(() => pooler.current != projectile && pooler.current.gameObject.activeSelf, 3));
        Assert.True(Play.Until(() => !pooler.current.gameObject.activeSelf, 3.5f));
        Play.Teleport(albin, infuit.transform.position.x - 3, 0.5f);
        Assert.True(Play.Until(() => pooler.current == projectile && projectile.gameObject.activeSelf, 3));
    }

    [Fact]
    public void AProjectileWithoutDamageStopsOnAHitAndGoesOnlyWhenItsTimeIsUp()
    {
        Play.Load("Level2");
        // Every Projectile in the scene gets damage 0 and a 1-second time to live before any is
        // fired.
        foreach (var pooled in Engine.SceneObjects.Select(g => g.GetComponent<Projectile>()).Where(p => p != null))
        {
            pooled.damage = 0;
            pooled.timeToLive = 1;
        }

        var albin = Play.Find<Albin>();
        var pooler = Play.Find<Infuit>().projectilePooler;
        Play.Seconds(2);
        Play.Teleport(albin, 34.5f, 0.5f);
        Assert.True(Play.Until(() => pooler.current.gameObject.activeSelf, 1.5f));
        var projectile = pooler.current;
        Play.Seconds(0.7f);
        // 0.7 s in, the projectile has stopped at zero velocity after its hit but is still active.
        // The next wait shows it goes only once its 1 s is up.
        Assert.Equal(Vector2.zero, projectile.rb.velocity);
        Assert.True(projectile.gameObject.activeSelf);
        Assert.True(Play.Until(() => !projectile.gameObject.activeSelf, 0.5f));
    }

    [Fact]
    public void TheWolfHoversAboveAlbinDivesAndSweepsAlongAnArcAtHimLeavesAtTheEndOfItsDomainAndDies()
    {
        Play.Load("Level3");
        var albin = Play.Find<Albin>();
        var wolf = Play.Find<BigBadWolf>();
        Play.Find<VultureHover>().Hover();
        Assert.Equal(2.8f, wolf.minDistanceToGround);
        wolf.primaryAttackWeight = wolf.secondaryAttackWeight = 0;
        // From far left of Albin, the wolf flies right to him.
        Play.Teleport(wolf, 3, 5);
        // Within 8 s the wolf is within 0.5 of Albin's x, hovering at a height of 2.5 to 4.
        Assert.True(Play.Until(() => Mathf.Abs(wolf.transform.position.x - albin.transform.position.x) < 0.5f, 8));
        Assert.InRange(wolf.transform.position.y, 2.5f, 4f);

        bool dove = false, swept = false;
        Vector3 under = default, lowest = wolf.transform.position;
        // Over up to 400 frames, dove records any frame with Primary set. While Secondary is set,
        // the loop tracks the wolf's lowest point. It breaks on the first frame after the sweep
        // ends.
        for (var i = 0; i < 400; i++)
        {
            Play.Frames(1);
            dove |= wolf.animator.GetBool(Animator.StringToHash("Primary"));
            if (!wolf.animator.GetBool(Animator.StringToHash("Secondary")))
            {
                if (swept) break;
                continue;
            }

            // under is fixed on the sweep's first frame, 0.4 below Albin, and the bottom of the
            // arc must match it within 0.1 on each axis.
            if (!swept) under = albin.transform.position + Vector3.down * 0.4f;
            swept = true;
            if (wolf.transform.position.y < lowest.y) lowest = wolf.transform.position;
        }

        Assert.True(dove);
        Assert.Equal(under.x, lowest.x, 0.1);
        Assert.Equal(under.y, lowest.y, 0.1);
        Assert.True(albin.health.hitpoints < 3);

        // Ready to attack with Albin up above it, the wolf dives up at him, stops at once and moves again.
        Assert.True(Play.Until(() => wolf.canAttack, 10));
        // With Albin 1.2 above the wolf, one frame is enough for its upward dive to disable its
        // movement.
        Play.Teleport(albin, wolf.transform.position.x, wolf.transform.position.y + 1.2f);
        Play.Frames(1);
        Assert.True(wolf.disableMovement);
        Assert.True(Play.Until(() => !wolf.disableMovement, 3));

        // Past the domain's end, with Albin beyond it, the wolf is kept from attacking, even once its cooldown is over.
        Play.Teleport(albin, 58, 0.5f);
        // At x 51, with Albin at 58, the wolf's minDistanceToGround becomes 30. canAttack, forced
        // true, is cleared and stays false through 3 s.
        Play.Teleport(wolf, 51, 5);
        wolf.canAttack = true;
        Play.Frames(2);
        Assert.Equal(30f, wolf.minDistanceToGround);
        Assert.False(wolf.canAttack);
        Play.Seconds(3);
        Assert.False(wolf.canAttack);
        wolf.health.TakeDamage(3, Vector2.zero);
        Play.Seconds(0.6f);
        Assert.False(wolf.gameObject.activeSelf);
    }

    [Fact]
    public void FallingIntoTheAbyssGivesEnemiesTheirHitpointsBackAndSendsTheWolfToItsRespawnPoint()
    {
        Play.Load("Level2");
        var ekonom = Play.Find<Ekonom>();
        Play.Seconds(0.6f);
        ekonom.health.TakeDamage(1, Vector2.zero);
        // At x 28.25 Albin falls into Level2's abyss, and 2 s later the hurt Ekonom is back at 4
        // hitpoints.
        Play.Teleport(Play.Find<Albin>(), 28.25f, 0.5f);
        Play.Seconds(2);
        Assert.Equal(4, ekonom.health.hitpoints);

        Play.Load("Level3");
        var wolf = Play.Find<BigBadWolf>();
        Play.Seconds(2);
        // At x 62 Albin falls in Level3. The wolf is then inactive at its respawn point (30, 5).
        Play.Teleport(Play.Find<Albin>(), 62, 0.5f);
        Play.Seconds(3);
        Assert.Equal(new Vector3(30, 5), wolf.transform.position);
        Assert.False(wolf.gameObject.activeSelf);
    }
}

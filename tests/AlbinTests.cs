/*
 * Drives Albin with key input and checks his walking, turning, jumping, dashing, bashing and being
 * hit. Each check reads his transform, Rigidbody2D velocity, health or sprite alpha. Within a test
 * the order of presses and waits matters, because each assertion reads the state the earlier steps
 * left behind.
 */
using System.Collections.Generic;
using Enemies;
using UnityEngine;
using Xunit;

public class AlbinTests
{
    [Fact]
    public void ArrowsMoveAlbinUpToHisSpeedAndTurnHimAndSpaceJumpsFromTheGround()
    {
        var albin = Play.Level1();
        var body = albin.GetComponent<Rigidbody2D>();

        Play.Key(KeyCode.RightArrow, 30);
        // Position and velocity are checked against ranges rather than exact values: a speed of 4
        // to 5.5 bounds Albin's top walking speed.
        Assert.InRange(albin.transform.position.x, 1.5f, 3f);
        Assert.InRange(body.velocity.x, 4f, 5.5f);
        Play.Key(KeyCode.A, 30);
        // Facing is read from the sign of localScale.x, and A turns Albin as LeftArrow would.
        Assert.Equal(-1f, albin.transform.localScale.x);

        Play.Key(KeyCode.Space);
        Play.Frames(20);
        Assert.True(albin.transform.position.y > 2.5f);
        var rising = body.velocity.y;
        // A second Space in mid-air lowers the vertical velocity instead of adding a jump, so the
        // check is a strict drop below the sampled value.
        Play.Key(KeyCode.Space);
        Assert.True(body.velocity.y < rising);
        Play.Frames(70);
        // A y of 0.5 is Albin's resting height, so this shows he has landed before the next jump.
        Assert.Equal(0.5f, albin.transform.position.y, 2);
        Play.Key(KeyCode.Space);
        Assert.True(body.velocity.y > 7);
    }

    [Fact]
    public void DashCarriesAlbinAtTwiceHisSpeedWithoutGravityOnlyOncePerCooldown()
    {
        var albin = Play.Level1();
        // Starting in the air at height 4 shows that y holds at 4 through the dash, with gravity
        // off.
        Play.Teleport(albin, 0, 4);

        Play.Key(KeyCode.LeftShift, 11);
        Assert.Equal(2f, albin.transform.position.x, 1);
        Assert.Equal(4f, albin.transform.position.y, 2);

        Play.Frames(10);
        // This press falls inside the dash cooldown, so x velocity stays between 0 and 5, below a
        // dash's speed of about 10.
        Play.Key(KeyCode.LeftShift);
        Play.Frames(9);
        Assert.InRange(albin.GetComponent<Rigidbody2D>().velocity.x, 0, 5);
    }

    [Fact]
    public void BashHurtsTheEnemyInReachByAlbinsDamageAfterTheAttackTimeOncePerCooldown()
    {
        Play.Load("Level2");
        var albin = Play.Find<Albin>();
        var ekonom = Play.Find<Ekonom>();
        Play.Seconds(0.5f);
        Play.Teleport(albin, ekonom.transform.position.x - 1.6f, 0.5f);

        Play.Key(KeyCode.X, 9);
        // After 9 frames the bash has not landed, so the Ekonom still has 4 hitpoints. Two frames
        // later it has 2, with Albin's damage taken off.
        Assert.Equal(4, ekonom.health.hitpoints);
        Play.Frames(2);
        Assert.Equal(2, ekonom.health.hitpoints);
        // Pressing X again during the cooldown starts no bash, so Right still moves Albin.
        Input.Hold(KeyCode.X, 1);
        Play.Key(KeyCode.RightArrow, 5);
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.x > 1);
    }

    [Fact]
    public void AHitKnocksAlbinAwayFlashingAndInvulnerableAndOutOfHitpointsHeStartsAgainAtHisStart()
    {
        var albin = Play.Level1();
        Play.Seconds(1.1f);
        Play.Key(KeyCode.RightArrow, 20);

        var hitFrom = albin.transform.position + new Vector3(1, 0);
        // Albin starts with 3 hitpoints. The first hit leaves 2, and the second lands while he is
        // invulnerable, so it changes nothing.
        albin.health.TakeDamage(1, hitFrom);
        albin.health.TakeDamage(1, hitFrom);
        Assert.Equal(2, albin.health.hitpoints);
        var alphas = new HashSet<float>();
        for (var i = 0; i < 6; i++)
        {
            Play.Key(KeyCode.RightArrow);
            alphas.Add(albin.representation.color.a);
        }

        Assert.Equal(new HashSet<float> { 0.2f, 1f }, alphas);
        // The knockback pushes away from the hit, which came from the right, so x velocity is
        // negative even with Right held.
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.True(albin.disableMovement);
        Play.Seconds(1.1f);
        Assert.False(albin.disableMovement);

        // Damage of 2 empties his last 2 hitpoints, and Albin restarts at (0, 0.5) with 3.
        albin.health.TakeDamage(2, Vector2.zero);
        Assert.Equal(new Vector3(0, 0.5f), albin.transform.position);
        Assert.Equal(3, albin.health.hitpoints);
    }
}

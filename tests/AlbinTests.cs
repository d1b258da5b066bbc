using UnityEngine;
using Xunit;

public class AlbinTests
{
    [Fact]
    public void ArrowsMoveAlbinUpToHisSpeedAndTurnHimAndSpaceJumpsFromTheGround()
    {
        var albin = Play.AlbinOnGround();
        var body = albin.GetComponent<Rigidbody2D>();

        Play.Key(KeyCode.RightArrow, 30);
        Assert.InRange(albin.transform.position.x, 1.5f, 3f);
        Assert.InRange(body.velocity.x, 4f, 5.5f);
        Play.Key(KeyCode.A, 30);
        Assert.Equal(-1f, albin.transform.localScale.x);

        Play.Key(KeyCode.Space);
        Play.Frames(20);
        Assert.True(albin.transform.position.y > 2.5f);
        var rising = albin.GetComponent<Rigidbody2D>().velocity.y;
        Play.Key(KeyCode.Space);
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.y < rising);
        Play.Frames(70);
        Assert.Equal(0.5f, albin.transform.position.y, 2);
        Play.Key(KeyCode.Space);
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.y > 7);
    }

    [Fact]
    public void DashCarriesAlbinAtTwiceHisSpeedWithoutGravityOnlyOncePerCooldown()
    {
        var albin = Play.AlbinOnGround();
        Play.Teleport(albin, 0, 4);

        Play.Key(KeyCode.LeftShift, 11);
        Assert.Equal(2f, albin.transform.position.x, 1);
        Assert.Equal(4f, albin.transform.position.y, 2);

        Play.Frames(10);
        Play.Key(KeyCode.LeftShift);
        Play.Frames(9);
        Assert.InRange(albin.GetComponent<Rigidbody2D>().velocity.x, 0, 5);
    }

    [Fact]
    public void BashHurtsTheEnemyInReachAfterTheAttackTime()
    {
        Health enemy = null;
        Play.AlbinOnGround(0, () =>
        {
            var dummy = Scenes.Make("Dummy", 1.5f, 0.5f, null, "Enemy");
            Scenes.Box(dummy, 1, 1);
            enemy = dummy.With<Health>("_hpMax", 3);
        });

        Play.Key(KeyCode.X, 9);
        Assert.Equal(3, enemy.hitpoints);
        Play.Frames(2);
        Assert.Equal(1, enemy.hitpoints);
        Play.Key(KeyCode.X);
        Play.Frames(20);
        Assert.Equal(1, enemy.hitpoints);
    }

    [Fact]
    public void AHitKnocksAlbinAwayAndOutOfHitpointsHeStartsAgainAtHisStart()
    {
        var albin = Play.AlbinOnGround(2);
        Play.Seconds(1.1f);
        Play.Key(KeyCode.RightArrow, 20);

        albin.health.TakeDamage(1, albin.transform.position + new Vector3(1, 0));
        Play.Key(KeyCode.RightArrow, 5);
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.True(albin.disableMovement);
        Play.Seconds(1.1f);
        Assert.False(albin.disableMovement);

        albin.health.TakeDamage(2, Vector2.zero);
        Assert.Equal(new Vector3(2, 0.5f), albin.transform.position);
        Assert.Equal(3, albin.health.hitpoints);
    }

    [Fact]
    public void ResetAbilityCooldownsReadiesTheDashAndAJumpInTheAir()
    {
        var albin = Play.AlbinOnGround();
        Play.Key(KeyCode.LeftShift, 15);
        Play.Teleport(albin, 0, 6);
        albin.ResetAbilityCooldowns();

        Play.Key(KeyCode.Space);
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.y > 7);
        Play.Key(KeyCode.LeftShift, 5);
        Assert.Equal(10f, albin.GetComponent<Rigidbody2D>().velocity.x, 1);
    }
}

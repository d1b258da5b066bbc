/*
 * Exercises Level1's environment objects against Albin by teleporting him or the objects and then
 * waiting fixed frame or second counts. The waits line up with cooldowns and damage intervals.
 * Outcomes are read from renderers, colliders, transform parents, Rigidbody2D drag and velocity,
 * and Albin's hitpoints.
 */
using AlbinBehaviour;
using Environment;
using UnityEngine;
using Xunit;

// Level1 of the example: pickups, the aura, the drowning pool, the rising beer and the moving platforms.
public class LevelTests
{
    [Fact]
    public void ABeerRefillTakenByAlbinAloneReadiesHisAbilitiesHidesAndReturnsAfterItsCooldown()
    {
        var albin = Play.Level1();
        var refill = Play.Find<ResetJumpDash>();
        // Putting the Key on the refill at (12, 3) leaves its sprite shown, so only Albin can take
        // it.
        Play.Teleport(Play.Find<Key>(), 12, 3);
        Play.Frames(2);
        Assert.True(refill.sr.enabled);

        // The dash and then the bash use up both abilities before Albin reaches the refill.
        Play.Key(KeyCode.LeftShift, 15);
        Play.Key(KeyCode.X);
        Play.Seconds(0.22f);
        Play.Teleport(albin, 12, 3);
        Play.Frames(2);
        // Taking the refill hides its sprite, disables its collider and plays its particle system.
        Assert.False(refill.sr.enabled);
        Assert.False(refill.coll.enabled);
        Assert.True(refill.pSys.isPlaying);

        // The dash and the bash used before the refill are ready again, and so is an air jump.
        Play.Key(KeyCode.X);
        // disableMovement set right after X is how the test sees the bash start again.
        Assert.True(albin.disableMovement);
        Play.Seconds(0.2f);

        Play.Key(KeyCode.Space);
        // A vertical speed above 7 in mid-air is a fresh jump, the same bound as for a jump from
        // the ground.
        Assert.True(albin.GetComponent<Rigidbody2D>().velocity.y > 7);
        Play.Key(KeyCode.LeftShift, 3);
        // 10 to one decimal is the dash speed, twice a walking speed of 5.
        Assert.Equal(10f, albin.GetComponent<Rigidbody2D>().velocity.x, 1);
        Play.Seconds(3);
        // After 3 s the refill's cooldown is over, and both its renderer and collider are back on.
        Assert.True(refill.sr.enabled);
        Assert.True(refill.coll.enabled);
    }

    [Fact]
    public void TheKeysPromptShowsInReachInteractingMakesAlbinCarryItAndDetachThrowsItOff()
    {
        var albin = Play.Level1();
        var key = Play.Find<Key>();
        Play.Key(KeyCode.RightArrow, 10);
        // The prompt shows only in reach. It is off after 10 frames of Right, on after 25 more,
        // and off again after walking back left.
        Assert.False(key.interactText.enabled);
        Play.Key(KeyCode.RightArrow, 25);
        Assert.True(key.interactText.enabled);
        Play.Key(KeyCode.LeftArrow, 40);
        Assert.False(key.interactText.enabled);
        Play.Key(KeyCode.RightArrow, 40);

        Play.Key(KeyCode.E);
        // Interacting with E parents the key to Albin and hides the prompt.
        Assert.Equal(albin.transform, key.transform.parent);
        Assert.False(key.interactText.enabled);
        var offset = key.transform.position.x - albin.transform.position.x;
        Play.Key(KeyCode.LeftArrow, 20);
        // After Albin turns left, the key sits at the mirrored offset to two decimals, because it
        // follows his flip.
        Assert.Equal(-offset, key.transform.position.x - albin.transform.position.x, 2);

        // Detach unparents the key and throws it. Ten frames later it is above y 1 and moving
        // left.
        key.Detach();
        Play.Frames(10);
        Assert.Null(key.transform.parent);
        Assert.True(key.transform.position.y > 1);
        Assert.True(key.GetComponent<Rigidbody2D>().velocity.x < 0);
    }

    [Fact]
    public void KossuBottlesGoToTheKontainerLightingASlotEachAndAKeyInReachIsTakenNext()
    {
        var albin = Play.Level1();
        var kontainer = Play.Find<KossuKontainer>();
        var key = Play.Find<Key>();
        Play.Teleport(key, 7.4f, 0.25f);
        Play.Teleport(albin, 6.2f, 0.5f);
        Play.Frames(1);
        Play.Key(KeyCode.E);
        Play.Key(KeyCode.E);
        Assert.Equal(albin.transform, key.transform.parent);

        Play.Teleport(albin, 9, 0.5f);
        Play.Frames(1);
        // At x 9 one press of E lists Kossu1 and Kossu2 in kontainer.kossun in that order and
        // makes both bottles inactive. It also lights the first child of each of the kontainer's
        // first two children.
        Play.Key(KeyCode.E);
        var bottles = new[] { Play.Find<DateVatten>("Kossu1"), Play.Find<DateVatten>("Kossu2") };
        Assert.Equal(bottles, kontainer.kossun);
        Assert.All(bottles, bottle => Assert.False(bottle.gameObject.activeSelf));
        Assert.True(kontainer.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(kontainer.transform.GetChild(1).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TheAuraDragsOnAlbinInsideIt()
    {
        var albin = Play.Level1();
        var body = albin.GetComponent<Rigidbody2D>();
        Play.Teleport(albin, 16, 0.5f);
        Play.Key(KeyCode.RightArrow, 10);
        // Drag is 10 while Albin is inside the aura and drops back to 0 once he has walked out of
        // it.
        Assert.Equal(10f, body.drag);
        Play.Key(KeyCode.RightArrow, 60);
        Assert.Equal(0f, body.drag);
    }

    [Fact]
    public void DrowningHurtsAlbinCarryingTheKeyOnceASecondWhileHeIsInThePool()
    {
        var albin = Play.Level1();
        // A second collider enters the pool with Albin's body.
        Scenes.Box(albin.gameObject, 0.8f, 0.8f);
        // The key is taken at x 4 first, because drowning hurts only while Albin carries it.
        Play.Teleport(albin, 4, 0.5f);
        Play.Key(KeyCode.E, 2);
        Play.Teleport(albin, 40, 0.5f);
        // Albin takes no damage at 0.9 s, one hit by 1.1 s and another a second later. That is one
        // hit per second, not one per collider inside the pool.
        Play.Seconds(0.9f);
        Assert.Equal(3, albin.health.hitpoints);
        Play.Seconds(0.2f);
        Assert.Equal(2, albin.health.hitpoints);
        Play.Seconds(1);
        Assert.Equal(1, albin.health.hitpoints);
        Play.Teleport(albin, 36, 0.5f);
        Play.Seconds(1.5f);
        // Back at x 36, out of the pool, his hitpoints hold at 1.
        Assert.Equal(1, albin.health.hitpoints);
    }

    [Fact]
    public void ALevelResetBringsTheRisingBeerBackAndStopsTheDrowning()
    {
        var albin = Play.Level1();
        var beer = Play.Find<Beer>();
        Play.Teleport(albin, 40, 0.5f);
        Play.Seconds(2);
        // With Albin at x 40, the beer rises above -14.5 from its low point, while its x stays at
        // 25.
        Assert.True(beer.transform.position.y > -14.5f);
        Assert.Equal(25f, beer.transform.position.x, 3);

        Play.Find<EnvironmentController>().ResetLevelEnvironment();
        Play.Frames(1);
        // A reset brings the beer back to -15 within a frame, and no drowning damage follows.
        Assert.Equal(-15f, beer.transform.position.y, 1);
        var hitpoints = albin.health.hitpoints;
        Play.Seconds(2);
        Assert.Equal(hitpoints, albin.health.hitpoints);
        Assert.Equal(25f, beer.transform.position.x, 3);
    }

    [Fact]
    public void FallingIntoTheAbyssResetsTheLevelAndSendsAlbinBackToHisStart()
    {
        var albin = Play.Level1();
        var key = Play.Find<Key>();
        // Letting the key fall into the abyss at x 32 resets nothing, so Albin stays at (2, 0.5).
        key.GetComponent<Rigidbody2D>().isKinematic = false;
        Play.Teleport(key, 32, 0.5f);
        Play.Teleport(albin, 2, 0.5f);
        Play.Seconds(2);
        Assert.Equal(new Vector3(2, 0.5f), albin.transform.position);

        Play.Teleport(albin, 32, 0.5f);
        Play.Seconds(2);
        // Albin's own fall sends him to (0, 0.5) and brings the beer back down.
        Assert.Equal(new Vector3(0, 0.5f), albin.transform.position);
        Assert.True(Play.Find<Beer>().transform.position.y < -14.4f);
    }

    [Fact]
    public void PlatformsMoveInStepAndCarryAlbinAndTheKeyAndAlbinLeavesWithAPush()
    {
        var albin = Play.Level1();
        var platform = Play.Find<MovingPlatform>("Platform1");
        // Platform1 has a speedMultiplier of 1 and Platform2 one of 6/9, to three decimals.
        Assert.Equal(1f, platform.speedMultiplier);
        Assert.Equal(6f / 9f, Play.Find<MovingPlatform>("Platform2").speedMultiplier, 3);
        var key = Play.Find<Key>();
        key.GetComponent<Rigidbody2D>().isKinematic = false;
        Play.Teleport(key, 50, 0.3f);
        // Standing on Platform1 parents both Albin and the key to it within 10 frames.
        Play.Teleport(albin, 49.5f, 0.6f);
        Play.Frames(10);
        Assert.Equal(platform.transform, albin.transform.parent);
        Assert.Equal(platform.transform, key.transform.parent);

        var start = albin.transform.position - platform.transform.position;
        Play.Seconds(2);
        // Albin's offset from the platform is unchanged after 2 s while it moves past x 53, so he
        // rides without sliding.
        Assert.Equal(start, albin.transform.position - platform.transform.position);
        Assert.True(platform.transform.position.x > 53);
        Play.Key(KeyCode.Space);
        Play.Frames(3);
        Assert.Null(albin.transform.parent);
        // Jumping off unparents Albin, and he leaves with an x velocity of 0.4.
        Assert.Equal(0.4f, albin.GetComponent<Rigidbody2D>().velocity.x, 2);
    }

    [Fact]
    public void APlatformTurnsAtItsEndAfterTheRestOfItsGroupHasArrived()
    {
        Play.Level1();
        var platform = Play.Find<MovingPlatform>("Platform1");
        // With Platform2 slowed to speed 1, Platform1 reaches 58.5 by 4.6 s and still waits there
        // 4 s later. It turns back below 58 only after Platform2 has arrived.
        Play.Find<MovingPlatform>("Platform2").speed = 1;
        Play.Seconds(4.6f);
        Assert.Equal(58.5f, platform.transform.position.x, 1);
        Play.Seconds(4);
        Assert.Equal(58.5f, platform.transform.position.x, 1);
        Play.Seconds(1.5f);
        Assert.True(platform.transform.position.x < 58);
    }
}

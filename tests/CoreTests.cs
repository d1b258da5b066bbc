using System.Collections.Generic;
using Enemies;
using Routines;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void HealthRaisesHurtWithTheHitsOriginAndDeathOnceAtZero()
    {
        Health health = null;
        Play.Build(() => health = Scenes.Make("Target", 0, 0).With<Health>("_hpMax", 2));
        var hurts = new List<Vector2>();
        var deaths = 0;
        health.onPlayerHurt.AddListener(hurts.Add);
        health.onPlayerDeath.AddListener(() => deaths++);

        health.TakeDamage(1, new Vector2(3, 4));
        Assert.Equal(1, health.hitpoints);
        Assert.Equal(0, deaths);
        health.TakeDamage(1, Vector2.zero);
        Assert.Equal(new[] { new Vector2(3, 4), Vector2.zero }, hurts);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void AHurtEnemyFlashesWhileItIsNotDamageableAndEndsOpaque()
    {
        Ekonom ekonom = null;
        Play.AlbinOnGround(-20, () => ekonom = Scenes.NewEnemy<Ekonom>("Ekonom", 0, -1, 1));
        Play.Seconds(0.6f);
        Assert.True(ekonom.IsDamageable());

        ekonom.health.TakeDamage(1, new Vector2(1, 0.5f));
        Assert.False(ekonom.IsDamageable());
        var alphas = new HashSet<float>();
        for (var i = 0; i < 20; i++)
        {
            Play.Frames(1);
            alphas.Add(ekonom.representation.color.a);
        }

        Assert.Equal(new HashSet<float> { 0.2f, 1f }, alphas);
        Assert.True(ekonom.GetComponent<Rigidbody2D>().velocity.x < 0);
        Play.Seconds(0.2f);
        Assert.True(ekonom.IsDamageable());
        Assert.Equal(1f, ekonom.representation.color.a);
    }

    [Fact]
    public void FollowArcDipsToTheBottomOfTheCircleAndEndsOnTheEnd()
    {
        MonoBehaviour mover = null;
        Play.Build(() => mover = Scenes.Make("Mover", 0, 5).AddComponent<VultureHover>());
        mover.StartCoroutine(mover.transform.FollowArc(new Vector2(2, 5), 2, new Vector2(4, 5), 3, 1));

        var lowest = mover.transform.position;
        for (var i = 0; i < 55; i++)
        {
            Play.Frames(1);
            if (mover.transform.position.y < lowest.y) lowest = mover.transform.position;
        }

        Assert.Equal(2f, lowest.x, 3);
        Assert.Equal(2f, lowest.y, 3);
        Assert.Equal(new Vector3(4, 5), mover.transform.position);
    }
}

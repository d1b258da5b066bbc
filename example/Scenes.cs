/*
 * The host's part: the start menu and three levels, built in code where Unity would load scene files, with
 * every piece's fields and events wired as the scripts expect. Nothing is drawn. Ground tops lie at y = 0.
 */
using AlbinBehaviour;
using Enemies;
using Environment;
using General.Scriptables;
using Projectiles;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("StartMenu", StartMenuScene);
        Engine.AddScene("Level1", Level1);
        Engine.AddScene("Level2", Level2);
        Engine.AddScene("Level3", Level3);

        // The project's layer matrix: prompts don't meet the ground, each other or the key's body, the key's body
        // doesn't meet Albin, an enemy's projectiles don't meet the enemies, and the drowning pool meets Albin alone.
        foreach (var layer in new[] { "Ground", "Interactable", "Key" })
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Interactable"), LayerMask.NameToLayer(layer));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Key"), LayerMask.NameToLayer("Albin"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Projectile"), LayerMask.NameToLayer("Enemy"));
        for (var layer = 0; layer < 32; layer++)
            if (layer != LayerMask.NameToLayer("Albin")) Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Pool"), layer);
    }

    public static GameObject Make(string name, float x, float y, Transform parent = null, string layer = null, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        if (layer != null) gameObject.layer = LayerMask.NameToLayer(layer);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y);
        return gameObject;
    }

    // Adds a component and sets its serialized fields from name and value pairs.
    public static T With<T>(this GameObject gameObject, params object[] fields) where T : Component
    {
        var component = gameObject.AddComponent<T>();
        for (var i = 0; i < fields.Length; i += 2) Engine.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    public static BoxCollider2D Box(GameObject gameObject, float width, float height, bool trigger = false) =>
        gameObject.With<BoxCollider2D>("size", new Vector2(width, height), "isTrigger", trigger);

    public static AudioSource NewSound(GameObject gameObject, float seconds = 0.5f) =>
        gameObject.With<AudioSource>("clip", AudioClip.Create(gameObject.name, (int)(seconds * 44100), 1, 44100, false));

    public static Canvas NewCanvas(string name, float x = 0, float y = 0, Transform parent = null) =>
        Make(name, x, y, parent).AddComponent<Canvas>();

    public static void NewGround(float from, float to) => Box(Make("Ground", (from + to) / 2, -0.5f, null, "Ground", "Ground"), to - from, 1);

    public static Albin NewAlbin(float x, float y)
    {
        var albin = Make("Albin", x, y, null, "Albin", "Albin");
        albin.AddComponent<Rigidbody2D>();
        Box(albin, 1, 1);
        var stats = ScriptableObject.CreateInstance<ScriptableAlbin>();
        stats.atkTime = 0.2f;
        stats.atkCd = 0.5f;
        stats.dashTime = 0.2f;
        stats.dashCd = 1f;
        stats.knockbackMultiplier = 5f;
        stats.moveSpeed = 5f;
        stats.jumpForce = 8f;
        stats.acceleration = 20f;
        stats.damage = 2;
        stats.timeInvulnerable = 0.6f;
        stats.maxHealth = 3;
        return albin.With<Albin>("albinStats", stats, "health", albin.AddComponent<Health>(),
            "representation", albin.AddComponent<SpriteRenderer>(),
            "primaryAttackTransform", Make("AttackPoint", 1f, 0, albin.transform).transform,
            "groundCheck", Make("GroundCheck", 0, -0.5f, albin.transform).transform);
    }

    // What every level holds: the controllers, Albin, the pause menu and the abyss below it all, which resets it.
    public static Albin Common(float albinX, float abyssX, float abyssWidth)
    {
        var environment = Make("EnvironmentController", 0, 0).AddComponent<EnvironmentController>();
        var enemies = Make("EnemyController", 0, 0).AddComponent<EnemyController>();
        var albin = NewAlbin(albinX, 0.5f);
        var abyss = Make("Abyss", abyssX, -10, null, "Abyss").AddComponent<Abyss>();
        Box(abyss.gameObject, abyssWidth, 2, true);
        abyss.reset.AddListener(environment.ResetLevelEnvironment);
        abyss.reset.AddListener(enemies.ResetEnemyHealth);
        abyss.reset.AddListener(albin.Respawn);

        var menu = NewCanvas("PauseMenuCanvas");
        var pause = Make("PauseMenu", 0, 0);
        pause.With<PauseMenu>("pauseMenu", menu.gameObject, "clickSoundEffect", NewSound(pause),
            "pauseCanvas", NewCanvas("PauseCanvas", 0, 0, menu.transform).gameObject,
            "controlsCanvas", NewCanvas("ControlsCanvas", 0, 0, menu.transform).gameObject);
        return albin;
    }

    private static void StartMenuScene()
    {
        var click = NewSound(Make("ClickSound", 0, 0));
        var initial = NewCanvas("InitialCanvas");
        var information = NewCanvas("InformationCanvas");
        var levelSelect = NewCanvas("LevelSelectCanvas");
        initial.gameObject.With<StartMenu>("informationCanvas", information, "initialCanvas", initial, "clickSoundEffect", click);
        information.gameObject.With<Information>("levelSelectCanvas", levelSelect, "informationCanvas", information, "clickSound", click);
        levelSelect.gameObject.AddComponent<LevelSelect>();
    }

    private static void Level1()
    {
        var albin = Common(0, 35, 90);
        NewGround(-5, 30);
        NewGround(34, 48);
        NewGround(60, 70);

        var button = Make("AlbinButton", -3, 1).AddComponent<AlbinButton>();
        button.ButtonOn = Make("ButtonOn", 0, 0, button.transform).AddComponent<SpriteRenderer>();
        Make("RandomSpritePicker", -4, 1).AddComponent<RandomSpritePicker>().dmg.AddListener(button.Disable);

        var key = Make("Key", 4, 0.25f, null, "Interactable");
        Box(key, 2, 2, true);
        Box(Make("KeyBody", 0, 0, key.transform, "Key"), 0.5f, 0.5f);
        key.With<Key>("interactText", NewCanvas("KeyPrompt", 0, 1.5f, key.transform),
            "rb", key.With<Rigidbody2D>("isKinematic", true), "albin", albin.transform);

        var kontainer = Make("KossuKontainer", 0, 6).AddComponent<KossuKontainer>();
        for (var i = 0; i < 2; i++)
        {
            var slot = Make("Slot" + (i + 1), i - 0.5f, 0, kontainer.transform);
            Make("Lit", 0, 0, slot.transform).AddComponent<SpriteRenderer>().gameObject.SetActive(false);
            var bottle = Make("Kossu" + (i + 1), 7 + 2 * i, 0.5f, null, "Interactable");
            Box(bottle, 1, 1, true);
            bottle.With<DateVatten>("interactText", NewCanvas("KossuPrompt", 0, 1, bottle.transform))
                .consumeEvent.AddListener(kontainer.OnKossuAdded);
        }

        Box(Make("Aura", 16, 1).With<Aura>().gameObject, 2, 2, true);

        var refill = Make("BeerRefill", 12, 3);
        Box(refill, 1, 1, true);
        refill.With<ResetJumpDash>("albin", albin, "pSys", refill.AddComponent<ParticleSystem>(), "cooldown", 3f,
            "sr", refill.AddComponent<SpriteRenderer>(), "beerSoundEffect", NewSound(refill));

        Box(Make("DrowningPool", 40, 1, null, "Pool").AddComponent<Suffocation>().gameObject, 3, 2, true);
        var beer = Make("RisingBeer", 25, -15);
        beer.With<Beer>("speed", 0.5f, "rb", beer.With<Rigidbody2D>("isKinematic", true));

        var platforms = Make("Platforms", 0, 0).AddComponent<PlatformGroupController>();
        Platform(platforms, "Platform1", 49.5f, -0.25f, 58.5f, -0.25f);
        Platform(platforms, "Platform2", 51, 3, 57, 3);
    }

    private static void Platform(PlatformGroupController group, string name, float x0, float y0, float x1, float y1)
    {
        var path = Make(name + "Path", 0, 0);
        Make("Waypoint", x0, y0, path.transform);
        Make("Waypoint", x1, y1, path.transform);
        var platform = Make(name, x0, y0, group.transform, "Ground", "Ground");
        Box(platform, 3, 0.5f);
        platform.With<MovingPlatform>("waypoints", path.AddComponent<WaypointGroup>(), "speed", 2f);
    }

    // A ground enemy facing left, walking between two waypoints, with its ground, gap and obstacle probes.
    public static T NewEnemy<T>(string name, float x, float pathFrom, float pathTo) where T : Enemy
    {
        var enemy = Make(name, x, 0.5f, null, "Enemy", "Enemy");
        enemy.AddComponent<Rigidbody2D>();
        var path = Make(name + "Path", 0, 0);
        Make("Waypoint", pathFrom, 0.5f, path.transform);
        Make("Waypoint", pathTo, 0.5f, path.transform);
        return enemy.With<T>("wg", path.AddComponent<WaypointGroup>(), "representation", enemy.AddComponent<SpriteRenderer>(),
            "enemyLayerCollider", Box(enemy, 1, 1), "health", enemy.With<Health>("_hpMax", 2),
            "grounded", Box(Make("Grounded", 0, -0.5f, enemy.transform, "Enemy"), 0.8f, 0.1f, true),
            "jumpGap", Box(Make("JumpGap", -0.7f, -0.6f, enemy.transform, "Enemy"), 0.2f, 0.2f, true),
            "jumpObstacle", Box(Make("JumpObstacle", -0.7f, 0.1f, enemy.transform, "Enemy"), 0.2f, 0.5f, true),
            "primaryAttackTransform", Make("AttackPoint", -1f, 0, enemy.transform).transform,
            "aggroRange", 4f, "checkAlbinInterval", 0.2f, "ignoreWaypointY", true, "damage", 1, "timeInvulnerable", 0.5f,
            "knockbackMultiplier", 8f, "moveSpeed", 2f, "jumpForce", 6f, "acceleration", 10f,
            "enemyJumpSound", NewSound(enemy), "enemyMoveSound", NewSound(enemy), "enemyDeathSound", NewSound(enemy),
            "enemyHurtSound", NewSound(enemy), "enemyHitSound", NewSound(enemy));
    }

    // An Infuit with its projectile pooler in front of it and an inactive projectile to pool.
    public static Infuit NewInfuit(float x)
    {
        var infuit = NewEnemy<Infuit>("Infuit", x, x - 1, x + 1);
        infuit.attackInterval = 2f;
        var pooler = Make("ProjectilePooler", -1.5f, 0, infuit.transform);
        var animator = Make("PoolerAnimator", 0, 0, pooler.transform);
        animator.With<DecoupledAnimator>("animator", animator.AddComponent<Animator>());

        var projectile = Make("Projectile", x - 1.5f, 0.5f, null, "Projectile");
        projectile.SetActive(false);
        var flying = projectile.With<Projectile>("parent", infuit, "damage", 1, "range", 10f, "timeToLive", 3f,
            "projectileSpeed", 10f, "projectileForce", 500f, "rb", projectile.With<Rigidbody2D>("gravityScale", 0f),
            "ps", projectile.With<ParticleSystem>("duration", 0.3f), "representation", projectile.AddComponent<SpriteRenderer>(),
            "collider", projectile.With<CircleCollider2D>("radius", 0.25f, "isTrigger", true));
        infuit.projectilePooler = pooler.With<ProjectilePooler>("size", 2, "gObj", flying, "loop", true, "animationStartOffset", 0.2f);
        return infuit;
    }

    private static void Level2()
    {
        Common(0, 25, 90);
        NewGround(-5, 27.5f);
        NewGround(29, 44);
        NewGround(48, 54);
        Box(Make("Block", 24.5f, 0.5f, null, "Ground", "Ground"), 0.5f, 1);
        NewEnemy<Ekonom>("Ekonom", 10, 8, 12).health._hpMax = 4;
        var dateit = NewEnemy<Dateit>("Dateit", 26, 23, 31);
        Box(Make("Reach", 0, 0, dateit.transform), 3, 1, true);
        NewInfuit(37);
    }

    // The wolf hovers over Albin between its domain's start and end.
    public static BigBadWolf NewWolf(Albin albin, float x, float domainEnd)
    {
        var wolf = Make("BigBadWolf", x, 5, null, null, "Enemy");
        wolf.AddComponent<Rigidbody2D>();
        return wolf.With<BigBadWolf>("enemyLayerCollider", Box(wolf, 1, 1, true), "health", wolf.With<Health>("_hpMax", 3),
            "representation", wolf.AddComponent<SpriteRenderer>(), "animator", wolf.AddComponent<Animator>(),
            "_albinLayer", (LayerMask)LayerMask.GetMask("Albin"), "overrideTransform", albin.transform, "aggroRange", 100f,
            "respawnPoint", Make("WolfRespawn", x, 5).transform, "startOfDomain", Make("DomainStart", x - 15, 0).transform,
            "endOfDomain", Make("DomainEnd", domainEnd, 0).transform, "minDistanceToGround", 3f, "primaryAttackCooldown", 2f,
            "liftForce", 20f, "leftRightDamping", 2f, "upDownDamping", 5f, "radius", 3f, "halfParabolaRange", 2f,
            "secondaryAttackSpeedMultiplier", 2f, "secondaryAttackDuration", 1.5f, "primaryAttackWeight", 2,
            "secondaryAttackWeight", -2, "damage", 1, "timeInvulnerable", 0.5f, "moveSpeed", 6f, "acceleration", 1f,
            "enemyAwakeSound", NewSound(wolf), "enemyDeathSound", NewSound(wolf), "enemyHurtSound", NewSound(wolf),
            "enemyHitSound", NewSound(wolf));
    }

    // A spawner at x pooling water waves that run to waypointX, with the pooler's other fields as pairs.
    public static ObjectPooler NewSpawner(string name, float x, float waypointX, bool activeOnLeft, Transform border, params object[] fields)
    {
        var wave = Make("Wave", x, 0.5f);
        wave.SetActive(false);
        Box(wave, 1, 1, true);
        wave.With<Water>("waypoint", Make(name + "Waypoint", waypointX, 0.5f).transform, "damage", 1, "speed", 5f,
            "rb", wave.With<Rigidbody2D>("isKinematic", true), "waveSoundEffect", NewSound(wave));
        var spawner = Make(name, x, 0.5f);
        var pooler = spawner.With<ObjectPooler>(fields);
        pooler.gObj = wave;
        spawner.With<SpawnerController>("activeOnLeft", activeOnLeft, "domainOtherBorder", border, "pooler", pooler);
        return pooler;
    }

    private static void Level3()
    {
        var albin = Common(10, 35, 80);
        NewGround(5, 60);
        NewGround(64, 70);
        var wolf = NewWolf(albin, 30, 50);
        Make("VultureHover", 30, 8).AddComponent<VultureHover>().hoverEvent.AddListener(wolf.SortOfHoverThingMaybe);
        NewSpawner("WaterSpawner", 55, 35, true, null, "size", 3, "interval", 3f, "loop", true, "animationStartOffset", 0.2f);
        NewSpawner("DomainSpawner", 15, 30, false, Make("DomainBorder", 30, 0).transform,
            "size", 1, "usePredicate", true, "predicateDelay", 1f, "loop", true, "animationStartOffset", 0.2f);
    }
}

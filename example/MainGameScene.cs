/*
 * Builds the main game scene in code. Shared prefabs come first (projectiles, drones and
 * upgrades), then the pause menu, camera, managers and player ship, the story objects, and a line
 * of trigger areas with a walled ring up the y axis. After that come the enemy, boss, sound,
 * effect and UI wiring. Each pooled prefab gets its pool number from the constants above, stored
 * both on the prefab's own behaviour and on the manager that spawns it, so the two must stay
 * equal. The private builders share Ship for the common body, sprite, movement, health and trail.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The "MainGame" scene: the managers, camera, UI, the player's ship, the triggers along its
/// starting heading (up), and every prefab the scripts spawn, each with its own pool number.
/// One cycle lasts three minutes; a boss comes every 40 s and Dark Olivia at 100 s.
/// </summary>
internal static class MainGameScene
{
    //Pool Numbers, One Per Prefab
    public const int CarrierPool = 1, GunShipPool = 2, InterceptorPool = 3, ShieldShipPool = 4, AIDronePool = 5,
        PlayerDronePool = 6, PlayerProjectilePool = 7, EnemyProjectilePool = 8, BattleTextPool = 9, ExplosionPool = 10,
        DebrisPool = 11, MediumLaserPool = 12, SmallLaserPool = 13, TurretLaserPool = 14, ExplosionSoundPool = 15,
        DingPool = 16, ImpactPool = 17, ConvoyPool = 18, TrenchPool = 19, LaserArmPool = 20, GunShipBossPool = 21,
        DarkOliviaPool = 22;

    public static void Create()
    {
        Add<EventSystem>("EventSystem");
        Transform canvas = Obj("Canvas").transform;

        //Shots, Drones And Upgrades
        GameObject playerShot = Projectile("PlayerProjectile", PlayerProjectilePool, "PlayerProjectiles", 10, 40, 0.75f, "AIShips", "AICapitalShips");
        GameObject enemyShot = Projectile("EnemyProjectile", EnemyProjectilePool, "AIProjectiles", 2, 25, 1.2f, "PlayerShips");
        // Both drone prefabs come from one builder. Only the AI drone is worth score (10), and
        // each fires its own side's shot from that shot's pool.
        GameObject aiDrone = Drone("AIDrone", AIDronePool, "AIShips", enemyShot, EnemyProjectilePool, 10);
        GameObject playerDrone = Drone("PlayerDrone", PlayerDronePool, "PlayerShips", playerShot, PlayerProjectilePool, 0);
        // Element 1 of this array is the upgrade given by the pickup on the starting path.
        GameObject[] upgrades = Scenes.Upgrades(playerShot, playerDrone, PlayerProjectilePool);

        //Pause Menu First: Its Upgrade Slots Must Start Before The Ship Equips Them And The Menu Hides
        GameObject pause = Obj("PauseMenu", canvas);
        Text("PauseTitle", pause.transform, "Paused");
        Scenes.UpgradePanel(pause.transform, upgrades);
        Scenes.VolumePanel(pause.transform);
        // InputManager is created this early because the pause menu's exit button needs its
        // ExitGame method. Its ship and manager references are filled in once the ship exists.
        InputManager input = Add<InputManager>("InputManager");
        Btn("ExitButton", pause.transform, "Exit Game", input.ExitGame);

        //Camera
        Camera cam = Add<Camera>("Main Camera");
        // Orthographic size 10 at 16:9 shows 20 units high and about 35.6 wide (20 × 16 / 9). The
        // camera sits at z = -10, behind sprites placed at z = 0.
        cam.orthographicSize = 10;
        cam.aspect = 16f / 9f;
        cam.transform.position = new Vector3(0, 0, -10);
        CameraFollow2D follow = cam.gameObject.AddComponent<CameraFollow2D>();
        follow.ShakeDecay = 4;
        follow.ZoomedOutSize = 18;
        follow.ZoomSpeed = 2;

        //Managers
        GameManager gm = Add<GameManager>("GameManager");
        GameTimeManager gtm = Add<GameTimeManager>("GameTimeManager");
        GameDifficultyManagerBehaviour gdm = Add<GameDifficultyManagerBehaviour>("GameDifficultyManager");
        SoundManager sound = Add<SoundManager>("SoundManager");
        EffectsManager effects = Add<EffectsManager>("EffectsManager");
        Add<SteamManagerBehaviour>("SteamManager").GlobalLeaderboardName = Scenes.LeaderboardName;
        BossManagerBehaviour bosses = Add<BossManagerBehaviour>("BossManager");
        UIManager ui = Add<UIManager>("UIManager", canvas);

        //Player Ship
        GameObject ship = Obj("PlayerShip");
        // Body makes a trigger collider. The ship's is switched back to solid, so it collides
        // physically, for example with the ring walls. Every other body built here stays a
        // trigger.
        Body(ship, "PlayerShips", 0.8f);
        ship.GetComponent<CircleCollider2D>().isTrigger = false;
        SpriteRenderer shipSprite = SpriteOn(ship.transform);
        Movement(ship, 15, 180, 1.5f, 0.5f);
        Health(ship, 300);
        // Two guns sit 0.5 units left and right of centre and 1 unit forward, each firing every
        // 0.15 s from the player projectile pool.
        GunBehaviour[] guns = { Gun(ship.transform, "GunLeft", playerShot, PlayerProjectilePool, 0.15f, -0.5f, 1), Gun(ship.transform, "GunRight", playerShot, PlayerProjectilePool, 0.15f, 0.5f, 1) };
        foreach (GunBehaviour g in guns)
        {
            g.MuzzleFlashSprite = SpriteOn(g.transform, "MuzzleFlash");
        }
        PlayerShipManager player = ship.AddComponent<PlayerShipManager>();
        player.CapitalShipSearchRadius = 80;
        player.PlayerDronePrefab = playerDrone;
        player.DronePoolNumber = PlayerDronePool;
        player.ExplosionPoints = Points(ship.transform, "ExplosionPoint", V(0, 0.5f), V(0, -0.5f));
        // The sprite order lists the hull first, then the left and right muzzle flashes.
        ship.AddComponent<SpriteOrderBehaviour>().SpritesInOrder = new[] { shipSprite, guns[0].MuzzleFlashSprite, guns[1].MuzzleFlashSprite };

        input.PlayerShip = player;
        input.GM = gm;
        input.RotationAxisCorrection = 1;
        input.PlayerId = 0;

        //Story: Narration Then The Text That Trails The Player
        TextAsset storyText = TextFile("StoryText.txt");
        StoryManagerBehaviour story = Add<StoryManagerBehaviour>("StoryManager");
        story.StoryTextAsset = storyText;
        // One entry per line of StoryText.txt, read from the program's base directory, and each
        // entry is set to one cycle. A trailing newline adds one more entry.
        story.NumberOfCyclesForNextStory = new int[storyText.text.Split('\n').Length];
        for (int i = 0; i < story.NumberOfCyclesForNextStory.Length; i++)
        {
            story.NumberOfCyclesForNextStory[i] = 1;
        }
        // A 6 s narration clip that plays on awake.
        story.MySource = Source(story.gameObject, Clip("Narration", 6), true);
        StoryTextBehaviour storyTrail = Add<StoryTextBehaviour>("StoryText", null, 0, 5);
        // The story manager and the trailing text share one TextMeshPro, so both write to the same
        // label.
        story.MyText = storyTrail.MyText = storyTrail.gameObject.AddComponent<TextMeshPro>();
        storyTrail.MySource = Source(storyTrail.gameObject, Clip("StoryTextTime", 10));
        storyTrail.DistanceAbovePlayerInScreenHeight = 0.25f;
        storyTrail.SpeedAsFractionOfPlayerSpeed = 0.8f;
        storyTrail.DeadzoneInScreenHeight = 0.05f;
        storyTrail.OpacityDeadzoneInScreenHeight = 0.3f;
        storyTrail.FadeOutTime = 2;

        //Triggers Along The Starting Heading: Message, Upgrade, Zoom Out, Maze Door, Secret Cycle Start And End
        PlayerMessageTriggerBehaviour message = Area<PlayerMessageTriggerBehaviour>("MessageTrigger", 0, 25, 4);
        message.Message = "The fleet is out there again. Fire, and the cycle goes on.";
        message.DisplayTime = 4;
        UpgradePickupBehaviour pickup = Area<UpgradePickupBehaviour>("UpgradePickup", 0, 45, 2);
        // The pickup grants the second upgrade from the shared list.
        pickup.MyUpgradePrefab = upgrades[1];
        SpriteOn(pickup.transform);
        Area<ZoomOutAreaBehaviour>("ZoomOutArea", 0, 75, 12).cameraScript = follow;
        MazeDoorBehaviour maze = Add<MazeDoorBehaviour>("MazeDoor", null, 0, 120);
        maze.Door = Obj("Door", maze.transform);
        SpriteOn(maze.Door.transform);
        //The Maze: A Ring Of Walls Around The Secret Cycle Triggers, The Door Its Only Way In
        for (int i = 0; i < 24; i++)
        {
            // 24 walls at 15° steps (π/12) on a circle of radius 30 around (0, 150). Slot i = 0 is
            // the bottom point (0, 120), where the door already sits, so the door fills that slot
            // and gets the same collider. For example, i = 6 gives (30, 150).
            GameObject wall = i == 0 ? maze.Door : Obj("MazeWall", null, 30 * Mathf.Sin(i * Mathf.PI / 12), 150 - 30 * Mathf.Cos(i * Mathf.PI / 12));
            // The radius of 5.5 against a spacing of about 7.8 (2 · 30 · sin 7.5°) makes
            // neighbouring walls overlap, closing the ring.
            wall.AddComponent<CircleCollider2D>().radius = 5.5f;
        }
        maze.NameInput = Add<TMP_InputField>("NameInput", canvas);
        // Finishing an edit in the name field runs the door's keyword check; the typed text passed
        // to the listener is ignored.
        maze.NameInput.onEndEdit.AddListener(name => maze.CheckSteamNameAgainstKeyWords());
        maze.KeyWordsHashed = new[] { "6cc61f49c2ae633aed091f22d7868752" }; // the host's keyword: "keeper"
        maze.CheckRate = 0.5f;
        // The start point at (0, 130) and the end point at (0, 170) are both 20 units from the
        // ring's centre, inside the radius-30 wall ring.
        Area<StartCycle28TriggerBehaviour>("SecretCycleStart", 0, 130, 4).Gm = gm;
        Area<Cycle28EndTriggerBehaviour>("SecretCycleEnd", 0, 170, 4);
        Transform spawnMarker = Obj("EnemySpawnLocation", null, 120, 60).transform;
        Transform capitalShipEnd = Obj("CapitalShipEnd", null, -250, 0).transform;

        //Enemy And Boss Prefabs
        GameObject shieldShip = ShieldShip();
        GameObject carrier = Carrier(aiDrone);
        GameObject gunShip = GunShip(enemyShot);
        GameObject interceptor = Interceptor(enemyShot);

        //Game Manager
        gm.PauseMenu = pause;
        gm.SpawnRadius = 15;
        gm.GroupSeparationInDiags = 0.1f;
        gm.MinSpawnDistFromPlayerInScreenDiags = 0.6f;
        // An array of kill counts starting from 0, with gaps growing by one each step: 2, 3, 4, 5
        // and 6.
        gm.MultiplierKillRequirements = new[] { 0, 2, 5, 9, 14, 20 };
        gm.UIM = ui;
        gm.CapitalShipEnd = capitalShipEnd;
        gm.CarrierPrefab = carrier;
        gm.CarrierPoolNum = CarrierPool;
        gm.SmallGunShipPrefab = gunShip;
        gm.SmallGunShipPoolNum = GunShipPool;
        gm.InterceptorPrefab = interceptor;
        gm.InterceptorPoolNum = InterceptorPool;
        gm.ShieldShipPrefab = shieldShip;
        gm.ShieldShipPoolNum = ShieldShipPool;
        gm.FloatingBattleTextPrefab = BattleText();
        gm.FloatingBattleTextPoolNum = BattleTextPool;
        gm.FloatingBattleTextDisplayTime = 1.5f;

        //Timers: A 3 Minute Cycle, Bosses Every 40 s, Dark Olivia At 100 s
        gtm.SpawnCheckFrequency = 10;
        // With 20 s difficulty levels, a 180 s cycle spans 180 / 20 = 9 levels.
        gtm.CycleLengthInSeconds = 180;
        gtm.DifficultyLevelLengthInSeconds = 20;
        gtm.DifficultyTimerDecreasePerKill = 1;
        gtm.BossSpawnFrequencyInSeconds = 40;
        gtm.TimeUntilLastBossInSeconds = 100;

        //Difficulty
        gdm.InitialEnemySpawnLocation = spawnMarker;
        gdm.InitialSpawnDistFromPlayerInScreenDiags = 1.0f;
        gdm.FinalSpawnDistFromPlayerInScreenDiags = 0.7f;
        gdm.StartNumberOfCapitalShips = 1;
        gdm.MaxNumberOfCapitalShips = 4;
        gdm.StartCarrierGroupSize = 1;
        gdm.MaxCarrierGroupSize = 2;
        gdm.FreqCarrierGroupSizeUpdate = 3;
        gdm.StartGunShipGroupSize = 1;
        gdm.MaxGunShipGroupSize = 2;
        gdm.FreqGunShipGroupSizeUpdate = 2;
        gdm.StartInterceptorGroupSize = 1;
        gdm.MaxInterceptorGroupSize = 2;
        gdm.FreqInterceptorGroupSizeUpdate = 2;
        gdm.StartCarrierGroupToSpawn = 1;
        gdm.MaxCarrierGroupToSpawn = 2;
        gdm.FreqCarrierGroupToSpawnUpdate = 4;
        gdm.StartGunShipGroupToSpawn = 1;
        gdm.MaxGunShipGroupToSpawn = 1;
        gdm.FreqGunShipGroupToSpawnUpdate = 3;
        gdm.StartInterceptorGroupToSpawn = 1;
        gdm.MaxInterceptorGroupToSpawn = 1;
        gdm.FreqInterceptorGroupToSpawnUpdate = 3;
        gdm.StartShieldShipsGroupToSpawn = 1;
        // The maximum equals the three EscortPositions each carrier and gunship receives.
        gdm.MaxShieldShipsGroupToSpawn = EscortSlots;
        gdm.FreqShieldShipsGroupToSpawnUpdate = 3;

        //Sound And Music
        sound.MainAudioMixer = Scenes.Mixer;
        // The low-pass cutoff range in hertz, from 22000 down to 500.
        sound.LowPassMaxFreq = 22000;
        sound.LowPassMinFreq = 500;
        sound.FadeOutTime = 2;
        // The three music layers and the secret-cycle track are 240 s looping clips from Clip that
        // do not play on awake.
        sound.MusicLayers = new[] { Music("ElectronicLayer", sound.transform), Music("OrchestraLayer", sound.transform), Music("PercussionLayer", sound.transform) };
        sound.Cycle28Music = Music("SecretCycleMusic", sound.transform);
        // Each sound prefab gets its pool number twice, once inside Sound and once on the manager,
        // so each pair must match.
        sound.MediumLaserPrefab = Sound("MediumLaserSound", MediumLaserPool, 0.3f);
        sound.MediumLaserPoolNum = MediumLaserPool;
        sound.SmallLaserPrefab = Sound("SmallLaserSound", SmallLaserPool, 0.2f);
        sound.SmallLaserPoolNum = SmallLaserPool;
        sound.TurretLaserPrefab = Sound("TurretLaserSound", TurretLaserPool, 0.25f);
        sound.TurretLaserPoolNum = TurretLaserPool;
        sound.ExplosionPrefab = Sound("ExplosionSound", ExplosionSoundPool, 1);
        sound.ExplosionPoolNum = ExplosionSoundPool;
        sound.DingPrefab = Sound("DingSound", DingPool, 0.4f);
        sound.DingPoolNum = DingPool;
        sound.ImpactPrefab = Sound("ImpactSound", ImpactPool, 0.2f);
        sound.ImpactPoolNum = ImpactPool;
        MusicManagerBehaviour music = sound.gameObject.AddComponent<MusicManagerBehaviour>();
        music.MainAudioMixer = Scenes.Mixer;
        // Mixer volumes in decibels: 0 is full level and -20 is the dipped level.
        music.FullVolume = 0;
        music.DippedVolume = -20;
        music.EaseTime = 1;
        music.EventTime = 5;

        //Effects
        effects.Sm = sound;
        effects.Cf = follow;
        effects.SleepDuration = 0.05f;
        // Explosions emit 60 particles living 0.6 s and add a flash sprite; debris emits 20
        // particles living 0.3 s, with no flash.
        effects.SmallExplosion = Effect("SmallExplosion", ExplosionPool, 60, 0.6f, true);
        effects.SmallExplosionNum = ExplosionPool;
        effects.SmallExplosionShake = 1;
        effects.DebrisEffect = Effect("Debris", DebrisPool, 20, 0.3f, false);
        effects.DebrisEffectNum = DebrisPool;

        //Bosses
        bosses.BossToSpawn = new[] { BossType.CONVOY, BossType.LASERARM, BossType.TRENCH, BossType.GUNSHIP, BossType.CONVOY };
        // Convoy segments carry 2 turrets each and trench segments 3; both prefabs are built by
        // Train.
        bosses.ConvoyPrefab = Train("ConvoySegment", ConvoyPool, enemyShot, 2);
        bosses.ConvoyPoolNum = ConvoyPool;
        bosses.ConvoyBaseLength = 3;
        bosses.ConvoyLengthPerLevel = 0.5f;
        bosses.ConvoyMaxLength = 6;
        bosses.ConvoyBaseTurrets = 1;
        bosses.ConvoyTurretsPerLevel = 0.25f;
        bosses.ConvoyMaxTurrets = 2;
        bosses.LaserTrenchPrefab = Train("TrenchSegment", TrenchPool, enemyShot, 3);
        bosses.LaserTrenchPoolNum = TrenchPool;
        bosses.LaserTrenchLength = 5;
        bosses.LaserArmBossPrefab = LaserArmBoss(enemyShot);
        bosses.LaserArmBossPoolNum = LaserArmPool;
        bosses.GunShipBossPrefab = GunShipBoss(enemyShot);
        bosses.GunShipBossPoolNum = GunShipBossPool;
        bosses.DarkOliviaPrefab = DarkOlivia(enemyShot, aiDrone);
        bosses.DarkOliviaPoolNum = DarkOliviaPool;

        //UI: Score, Multiplier, Timer, Splits, Last Run, Messages, End Screens, Arrow
        ui.GoodEndScreenTime = 3;
        ui.ArrowSpeed = 5;
        ui.TimeToShowSplitTime = 3;
        ui.TimeToShowLastRun = 5;
        ui.TextTweenTime = 0.3f;
        ui.BaseMultiplierFontSize = 30;
        ui.MultiplierFontSizeIncreasePerLevel = 3;
        ui.PlayerShip = player;
        ui.Cam = cam;
        ui.CamTr = cam.transform;
        // The arrow sprite has no parent, so it is a world object at the origin rather than part
        // of the canvas.
        ui.ArrowSprite = SpriteOn(null, "Arrow").gameObject;
        ui.ArrowOffset = 2;
        ui.ScoreText = Text("ScoreText", canvas);
        ui.MultiplierText = Text("MultiplierText", canvas);
        ui.TimerText = Text("TimerText", canvas);
        ui.SplitTimerText = Text("SplitTimerText", canvas);
        ui.LastCycleText = Text("LastCycleText", canvas);
        ui.MessageText = Text("MessageText", canvas);
        ui.DeathScreenBackground = Image("DeathScreenBackground", canvas, Color.black);
        ui.DeathScreenImage = Image("DeathScreenImage", canvas, Color.white);
        ui.GoodEndScreenImage = Image("GoodEndScreenImage", canvas, Color.white);
        ui.DeathScreenText = Text("DeathScreenText", canvas);
        ui.GoodEndScreenText = Text("GoodEndScreenText", canvas, "The cycle is broken. You are free.");
        ui.DeathScreenTime = 2;
        ui.DeathScreenMenu = Obj("DeathScreenMenu", canvas);
        // These buttons get no listeners; the scene each one loads comes from its
        // LoadSceneButton's private field, set by reflection.
        SetField(Btn("PlayAgainButton", ui.DeathScreenMenu.transform, "Play Again").gameObject.AddComponent<LoadSceneButton>(), "sceneToLoad", "MainGame");
        SetField(Btn("MainMenuButton", ui.DeathScreenMenu.transform, "Main Menu").gameObject.AddComponent<LoadSceneButton>(), "sceneToLoad", "LaunchMenu");
        // Both outcome texts start inactive; UIManager holds only their GameObjects.
        ui.DeathScreenDarkOliviaAlive = Inactive(Text("DarkOliviaAlive", canvas, "Dark Olivia survived this cycle.")).gameObject;
        ui.DeathScreenDarkOliviaDead = Inactive(Text("DarkOliviaDead", canvas, "Dark Olivia was destroyed.")).gameObject;
        ProgressSceneLoader loader = Add<ProgressSceneLoader>("SceneLoader", canvas);
        loader.LoadingPanel = Obj("LoadingPanel", canvas);
        loader.ProgressSlider = Slider("LoadingProgress", loader.LoadingPanel.transform);
        // The loading panel is deactivated after its slider exists, so the slider starts hidden
        // with it.
        loader.LoadingPanel.SetActive(false);
    }

    //Prefab Builders

    /// <summary>Escort slots on carriers and gunships; MaxShieldShipsGroupToSpawn uses all of them.</summary>
    private const int EscortSlots = 3;

    /// <summary>
    /// Each projectile gets a 0.2-radius trigger body on its own layer. HitMask combines the named
    /// target layers, and MyPrefab with PoolNum tie the behaviour back to its pool.
    /// </summary>
    private static GameObject Projectile(string name, int poolNum, string layer, int damage, float speed, float lifeTime, params string[] hits)
    {
        GameObject prefab = Engine.Prefab(name);
        Body(prefab, layer, 0.2f);
        SpriteOn(prefab.transform);
        ProjectileBehaviour p = prefab.AddComponent<ProjectileBehaviour>();
        p.Speed = speed;
        p.LifeTime = lifeTime;
        p.Damage = damage;
        // LayerMask.GetMask ORs the bits of every named layer into one mask.
        p.HitMask = LayerMask.GetMask(hits);
        p.DebrisSpeed = 5;
        p.MyPrefab = prefab;
        p.PoolNum = poolNum;
        return prefab;
    }

    private static ShipMovementBehaviour Movement(GameObject ship, float boostSpeed, float rotationSpeed, float acceleration, float drag)
    {
        ShipMovementBehaviour sm = ship.AddComponent<ShipMovementBehaviour>();
        sm.BoostSpeed = boostSpeed;
        sm.RotationSpeed = rotationSpeed;
        sm.Acceleration = acceleration;
        sm.Drag = drag;
        return sm;
    }

    /// <summary>Health with one smoke emitter that the damage turns on.</summary>
    private static HealthManager Health(GameObject ship, int maxHealth)
    {
        HealthManager hm = ship.AddComponent<HealthManager>();
        hm.MaxHealth = maxHealth;
        // An emission rate of 0 means the smoke emits nothing until the rate is raised.
        hm.SmokeEmitters = new[] { Particles(ship.transform, "Smoke", 1, 0) };
        return hm;
    }

    /// <summary>An enemy ship prefab: body, sprite (first child), movement, health, trail, score.</summary>
    private static GameObject Ship(string name, string layer, float radius, int health, float speed, float rotation, int score)
    {
        // Every enemy and drone builder starts here. A score of 0, as for the player drone, adds
        // no ScoreBehaviour.
        GameObject prefab = Engine.Prefab(name);
        Body(prefab, layer, radius);
        SpriteOn(prefab.transform);
        Movement(prefab, speed, rotation, 1, 0.5f);
        Health(prefab, health);
        Add<TrailRenderer>("Trail", prefab.transform);
        if (score > 0)
        {
            prefab.AddComponent<ScoreBehaviour>().Score = score;
        }
        return prefab;
    }

    private static Transform[] Explosions(GameObject ship, float size)
    {
        // Three points: one ahead at (0, size) and one at each rear corner (±size, -size).
        return Points(ship.transform, "ExplosionPoint", V(0, size), V(-size, -size), V(size, -size));
    }

    private static GameObject Drone(string name, int poolNum, string layer, GameObject shot, int shotPool, int score)
    {
        // Drones have radius 0.4, 10 health, speed 14 and rotation 200, and carry a gun 0.5 units
        // forward that fires every 1 s.
        GameObject prefab = Ship(name, layer, 0.4f, 10, 14, 200, score);
        DroneBehaviour d = prefab.AddComponent<DroneBehaviour>();
        FlockingBehaviour f = prefab.AddComponent<FlockingBehaviour>();
        d.Tr = prefab.transform;
        d.Rb = prefab.GetComponent<Rigidbody2D>();
        d.Fb = f;
        d.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        d.Hm = prefab.GetComponent<HealthManager>();
        d.Gb = Gun(prefab.transform, "DroneGun", shot, shotPool, 1, 0, 0.5f);
        d.MyDronePrefab = prefab;
        d.PoolNum = poolNum;
        return prefab;
    }

    private static GameObject ShieldShip()
    {
        GameObject prefab = Ship("ShieldShip", "AIShips", 0.6f, 40, 9, 120, 50);
        ShieldShipBehaviour s = prefab.AddComponent<ShieldShipBehaviour>();
        s.HealPerSecond = 2;
        s.Tr = prefab.transform;
        s.Rb = prefab.GetComponent<Rigidbody2D>();
        s.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        s.Hm = prefab.GetComponent<HealthManager>();
        s.TrailRend = prefab.GetComponentInChildren<TrailRenderer>();
        s.ExplosionPoints = Explosions(prefab, 0.4f);
        s.MyPrefab = prefab;
        s.MyPoolNum = ShieldShipPool;
        return prefab;
    }

    private static Transform[] EscortPositions(GameObject ship)
    {
        // Two side slots 4 units out and one 5 units behind, three in all to match EscortSlots.
        return Points(ship.transform, "EscortPosition", V(-4, 0), V(4, 0), V(0, -5));
    }

    private static GameObject Carrier(GameObject aiDrone)
    {
        GameObject prefab = Ship("Carrier", "AICapitalShips", 2.5f, 200, 4, 20, 250);
        CarrierBehaviour c = prefab.AddComponent<CarrierBehaviour>();
        c.NumberOfDronesPerLauncher = 2;
        c.DroneRechargeTime = 10;
        c.DroneTriggerDist = 30;
        c.EngagePlayerDistance = 45;
        c.Tr = prefab.transform;
        c.Rb = prefab.GetComponent<Rigidbody2D>();
        c.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        c.Hm = prefab.GetComponent<HealthManager>();
        c.TrailRend = prefab.GetComponentInChildren<TrailRenderer>();
        c.DroneLaunchers = new AIDroneLauncherBehaviour[2];
        for (int i = 0; i < 2; i++)
        {
            // The two launchers sit at x = -1.5 and 1.5; both use the AI drone prefab and
            // AIDronePool.
            c.DroneLaunchers[i] = Add<AIDroneLauncherBehaviour>("DroneLauncher" + (i + 1), prefab.transform, i == 0 ? -1.5f : 1.5f, 0);
            c.DroneLaunchers[i].AIDronePrefab = aiDrone;
            c.DroneLaunchers[i].AIDronePoolNumber = AIDronePool;
        }
        c.ShieldShipEscortPositions = EscortPositions(prefab);
        c.ExplosionPoints = Explosions(prefab, 1.5f);
        c.MyPrefab = prefab;
        c.MyPoolNum = CarrierPool;
        // Collected after all children are built. Only the hull sprite lies under a carrier, since
        // launchers, escort positions and explosion points carry no sprites.
        prefab.AddComponent<SpriteOrderBehaviour>().SpritesInOrder = prefab.GetComponentsInChildren<SpriteRenderer>();
        return prefab;
    }

    private static GameObject GunShip(GameObject shot)
    {
        GameObject prefab = Ship("GunShip", "AICapitalShips", 1.5f, 120, 7, 40, 150);
        GunShipBehaviour g = prefab.AddComponent<GunShipBehaviour>();
        g.EngagePlayerDistance = 40;
        g.AlignPlayerDistance = 12;
        g.Tr = prefab.transform;
        g.Rb = prefab.GetComponent<Rigidbody2D>();
        g.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        g.Hm = prefab.GetComponent<HealthManager>();
        g.TrailRend = prefab.GetComponentInChildren<TrailRenderer>();
        g.ShieldShipEscortPositions = EscortPositions(prefab);
        g.ExplosionPoints = Explosions(prefab, 1);
        g.MyPrefab = prefab;
        g.MyPoolNum = GunShipPool;
        // The mounts sit at x = ±1 and are turned +90° and -90°. Since +90° turns local up toward
        // -x, the left turret faces left and the right one faces right.
        Turret(prefab.transform, "TurretLeft", shot, EnemyProjectilePool, 0.8f, -1, 0, 90);
        Turret(prefab.transform, "TurretRight", shot, EnemyProjectilePool, 0.8f, 1, 0, -90);
        return prefab;
    }

    private static GameObject Interceptor(GameObject shot)
    {
        GameObject prefab = Ship("Interceptor", "AICapitalShips", 1, 60, 12, 90, 100);
        InterceptorBehaviour i = prefab.AddComponent<InterceptorBehaviour>();
        i.FractionRangeToPlayerDist = 0.5f;
        i.BoostOnTime = 2;
        i.BoostOffTime = 1.5f;
        i.EngagePlayerDistance = 50;
        i.Tr = prefab.transform;
        i.Rb = prefab.GetComponent<Rigidbody2D>();
        i.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        i.Hm = prefab.GetComponent<HealthManager>();
        i.TrailRend = prefab.GetComponentInChildren<TrailRenderer>();
        // Turret returns the TurretBehaviour, which the interceptor keeps in Tb.
        i.Tb = Turret(prefab.transform, "Turret", shot, EnemyProjectilePool, 0.6f, 0, 0.5f);
        i.ExplosionPoints = Explosions(prefab, 0.6f);
        i.MyPrefab = prefab;
        i.MyPoolNum = InterceptorPool;
        return prefab;
    }

    /// <summary>A convoy or trench segment: turrets that Init switches on, and the point behind it where the next one spawns.</summary>
    private static GameObject Train(string name, int poolNum, GameObject shot, int turrets)
    {
        GameObject prefab = Ship(name, "AICapitalShips", 1.5f, 150, 6, 60, 100);
        TrainElementBehaviour t = prefab.AddComponent<TrainElementBehaviour>();
        t.UpdatePositionDelay = 0.25f;
        t.Tr = prefab.transform;
        t.Rb = prefab.GetComponent<Rigidbody2D>();
        t.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        t.Hm = prefab.GetComponent<HealthManager>();
        t.TrailRend = prefab.GetComponentsInChildren<TrailRenderer>();
        // For example, a segment at (0, 10) facing up has its FollowPoint at (0, 6.5).
        t.MyFollowTransform = Obj("FollowPoint", prefab.transform, 0, -3.5f).transform;
        t.MyTurrets = new GameObject[turrets];
        for (int i = 0; i < turrets; i++)
        {
            // The stored object is the turret's mount, the gun transform's parent. Turret i sits
            // at y = 1 - i, so three turrets are at y = 1, 0 and -1, facing +90°, -90° and +90° in
            // turn.
            t.MyTurrets[i] = Turret(prefab.transform, "Turret" + (i + 1), shot, EnemyProjectilePool, 1, 0, 1 - i, i % 2 == 0 ? 90 : -90).transform.parent.gameObject;
        }
        t.ExplosionPoints = Explosions(prefab, 1);
        t.MyPrefab = prefab;
        t.MyPoolNum = poolNum;
        return prefab;
    }

    private static GameObject LaserArmBoss(GameObject shot)
    {
        GameObject prefab = Ship("LaserArmBoss", "AICapitalShips", 2.5f, 400, 25, 60, 1000);
        LaserArmBossBehaviour b = prefab.AddComponent<LaserArmBossBehaviour>();
        b.AttackAngle = 8;
        b.BoostTime = 1.5f;
        b.Tr = prefab.transform;
        b.Rb = prefab.GetComponent<Rigidbody2D>();
        b.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        // Acceleration is raised from the Ship default of 1 to 3.
        b.Sm.Acceleration = 3;
        b.Hm = prefab.GetComponent<HealthManager>();
        for (int i = 0; i < 2; i++)
        {
            // The arms sit at x = -3 and 3, 1 unit forward, each with its own sprite, trail and
            // turret.
            Transform arm = Obj(i == 0 ? "LaserArmLeft" : "LaserArmRight", prefab.transform, i == 0 ? -3 : 3, 1).transform;
            SpriteOn(arm);
            Add<TrailRenderer>("Trail", arm);
            Turret(arm, "ArmTurret", shot, EnemyProjectilePool, 0.6f, 0, 1);
        }
        // Collected after the arms exist, so it holds the hull's trail and both arm trails, three
        // in all.
        b.TrailRend = prefab.GetComponentsInChildren<TrailRenderer>();
        b.ExplosionPoints = Explosions(prefab, 2);
        b.MyPrefab = prefab;
        b.MyPoolNum = LaserArmPool;
        return prefab;
    }

    private static GameObject GunShipBoss(GameObject shot)
    {
        GameObject prefab = Ship("GunShipBoss", "AICapitalShips", 3, 500, 6, 30, 1000);
        GunShipBossBehaviour b = prefab.AddComponent<GunShipBossBehaviour>();
        b.Tr = prefab.transform;
        b.Rb = prefab.GetComponent<Rigidbody2D>();
        b.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        b.Hm = prefab.GetComponent<HealthManager>();
        b.TrailRend = prefab.GetComponentInChildren<TrailRenderer>();
        for (int i = 0; i < 4; i++)
        {
            // Four turrets at (-2, 1.5), (-2, -1.5), (2, 1.5) and (2, -1.5). The two on the left
            // face +90° and the two on the right face -90°.
            Turret(prefab.transform, "Turret" + (i + 1), shot, EnemyProjectilePool, 0.5f, i < 2 ? -2 : 2, i % 2 == 0 ? 1.5f : -1.5f, i < 2 ? 90 : -90);
        }
        b.ExplosionPoints = Explosions(prefab, 2);
        b.MyPrefab = prefab;
        b.MyPoolNum = GunShipBossPool;
        return prefab;
    }

    /// <summary>The player's dark twin: same speed, a forward gun, drones launched from behind.</summary>
    private static GameObject DarkOlivia(GameObject shot, GameObject aiDrone)
    {
        // A speed of 15 equals the player ship's boost speed.
        GameObject prefab = Ship("DarkOlivia", "AICapitalShips", 1, 600, 15, 150, 2500);
        DarkOliviaBehaviour o = prefab.AddComponent<DarkOliviaBehaviour>();
        o.FireFieldOfView = 10;
        o.FireRange = 0.8f;
        o.DroneSpawnDelay = 6;
        o.EngineExhaust = SpriteOn(prefab.transform, "EngineExhaust", 0, -1);
        o.Tr = prefab.transform;
        o.Rb = prefab.GetComponent<Rigidbody2D>();
        o.Sm = prefab.GetComponent<ShipMovementBehaviour>();
        // Acceleration is raised from the Ship default of 1 to 1.5.
        o.Sm.Acceleration = 1.5f;
        o.Hm = prefab.GetComponent<HealthManager>();
        o.Gb = Gun(prefab.transform, "Gun", shot, EnemyProjectilePool, 0.5f, 0, 1);
        o.DroneLaunchLocation = Obj("DroneLaunchLocation", prefab.transform, 0, -1.5f).transform;
        o.AIDronePrefab = aiDrone;
        o.AIDronePoolNumber = AIDronePool;
        o.ExplosionPoints = Explosions(prefab, 1);
        o.MyPrefab = prefab;
        o.MyPoolNum = DarkOliviaPool;
        return prefab;
    }

    private static GameObject BattleText()
    {
        GameObject prefab = Engine.Prefab("BattleText");
        FloatingBattleTextBehaviour f = prefab.AddComponent<FloatingBattleTextBehaviour>();
        // A world-space TextMeshPro rather than a canvas text.
        f.TM = prefab.AddComponent<TextMeshPro>();
        f.Tr = prefab.transform;
        f.MyPrefab = prefab;
        f.PoolNum = BattleTextPool;
        return prefab;
    }

    private static AudioSource Music(string name, Transform parent)
    {
        // Music sources loop and do not play on awake.
        return Source(Obj(name, parent), Clip(name, 240), false, true);
    }
}

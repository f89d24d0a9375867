/*
 * Plays the game's scenes from start to end, one xUnit test per job. Input goes through ReInput
 * presses, UI goes through G.Click and G.Set command lines, and time goes through Engine.Frame and
 * Engine.Run. Results are read back from scene objects, the save file, the engine log and the
 * Steam client. Each test begins with G.Start, which resets the engine, makes a fresh save folder
 * and seeds Random with 1. It can also write a save, connect a Steam client and apply design
 * tweaks before the first frame. Tests share static state, so the assembly runs them one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facepunch.Steamworks;
using Rewired;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static G;
using Object = UnityEngine.Object;

/// <summary>One test per job, played through the host's scenes.</summary>
public class Jobs : IDisposable
{
    /// <summary>
    /// xUnit disposes the class after each test, so a test also fails if any logged line starts
    /// with Exception, even when all its assertions passed.
    /// </summary>
    public void Dispose() => NoErrors();

    [Fact]
    public void Job01_RunStartShowsStoryAndLastRunThenNarrationStartsTimerAndMusic()
    {
        // The save is written before the scene loads, so the story and last-run texts read on the
        // first frame come from these values.
        Start("MainGame", new Cycle28SaveData { NumberOfCyclesUntilNextStory = 0, CurrentStoryNumber = 1, LastRunString = "Last Cycle: 000120\nPersonal Best: 000500" });
        Assert.Equal("They do not know the cycle resets.\nOnly I carry the count.", Text("StoryText"));
        Assert.Equal("Last Cycle: 000120\nPersonal Best: 000500", Text("LastCycleText"));
        // The timer text is captured before narration ends so later reads can show whether it
        // moved.
        string timer = Text("TimerText");
        Engine.Run(5.8f);
        // At 5.8 seconds the timer has not moved, the music is still silent and the last-run text
        // is already gone; the tuple checks all three in one assertion.
        Assert.Equal((timer, false, false), (Text("TimerText"), Playing("ElectronicLayer"), Shown("LastCycleText")));
        Engine.Run(0.5f);
        // By 6.3 seconds the timer runs and all three music layers play.
        Assert.NotEqual(timer, Text("TimerText"));
        Assert.All(new[] { "ElectronicLayer", "OrchestraLayer", "PercussionLayer" }, n => Assert.True(Playing(n)));
    }

    [Fact]
    public void Job02_TurnAndBoostFlyWithCameraArrowAndTrailingStoryText()
    {
        Start("MainGame");
        string timer = Text("TimerText");
        // Boost is never released here, so the ship keeps boosting through the turn and the rest
        // of the test.
        ReInput.Press("Boost");
        Engine.Run(1.5f);
        Vector3 p = Ship.transform.position;
        // The ship starts facing up, so boosting alone climbs along y while x stays within 0.01.
        Assert.True(p.y > 5 && Mathf.Abs(p.x) < 0.01f);
        Assert.NotEqual(timer, Text("TimerText"));
        // The Vector2 casts compare only x and y, because the camera's z differs from the ship's.
        Assert.Equal((Vector2)p, (Vector2)Camera.main.transform.position);
        Assert.True(GameObject.Find("StoryText").transform.position.y > 5);

        ReInput.Press("Turn Left");
        Engine.Run(0.5f);
        ReInput.Release("Turn Left");
        // Half a second of Turn Left brings the body's rotation to about 90 degrees. A positive 2D
        // rotation is counterclockwise, so the ship's up now points along negative x.
        Assert.InRange(Ship.GetComponent<Rigidbody2D>().rotation, 86f, 94f);
        Engine.Run(1);
        // Still boosting, the ship now moves left by more than 3 units in one second.
        Assert.True(Ship.transform.position.x < p.x - 3);

        Transform arrow = GameObject.Find("Arrow").transform;
        Vector2 toCapitalShip = Ship.GetComponent<PlayerShipManager>().ClosestCapitalShip.position - arrow.position;
        // DeltaAngle takes the wrapped difference, so 359 and -1 degrees count as equal. The
        // result must round to 0 at one decimal place.
        Assert.Equal(0, Mathf.DeltaAngle(arrow.eulerAngles.z, Mathf.Atan2(toCapitalShip.y, toCapitalShip.x) * Mathf.Rad2Deg), 1);
        RunUntil(() => !Shown("StoryText"), 12);
        // Story text should vanish at about 12 seconds of game time.
        Assert.InRange(Time.time, 11.9f, 12.3f);
    }

    [Fact]
    public void Job03_FireShootsPooledProjectilesAndSetsPlayerHasFired()
    {
        Start("MainGame");
        Assert.False(InputManager.PlayerHasFired);
        ReInput.Press("Fire");
        // One frame with Fire held is enough to fire, set the flag and show the flash.
        Engine.Frame();
        Assert.True(InputManager.PlayerHasFired);
        // Live matches clones by name, so two projectiles and two laser sounds mean one of each
        // per shot on this first frame.
        Assert.Equal(2, Live("PlayerProjectile").Count);
        Assert.True(Get<SpriteRenderer>("MuzzleFlash").enabled);
        Assert.Equal(2, Live("MediumLaserSound").Count);

        GunBehaviour[] guns = Ship.GetComponentsInChildren<GunBehaviour>();
        HashSet<GameObject> projectiles = new HashSet<GameObject>();
        int shots = 0;
        // Over 120 frames this counts every frame on which a gun fired. The HashSet keeps each
        // projectile object once, however often it is reused.
        for (int i = 0; i < 120; i++)
        {
            Engine.Frame();
            shots += guns.Count(g => g.FireFrame);
            projectiles.UnionWith(Live("PlayerProjectile"));
        }
        // More shots than distinct projectile objects, by over 10, shows projectiles are reused
        // rather than made new for each shot.
        Assert.True(shots > projectiles.Count + 10);
    }

    [Fact]
    public void Job04_SpawnCheckBringsEscortedGroupsIntoRingDifficultyRisesWithKillsAndTime()
    {
        // The design callback runs after the scene loads but before its first frame. Each
        // difficulty level then lasts 10 seconds, and each kill takes 10 seconds off that timer.
        Start("MainGame", design: () =>
        {
            Get<GameTimeManager>("GameTimeManager").DifficultyLevelLengthInSeconds = 10;
            Get<GameTimeManager>("GameTimeManager").DifficultyTimerDecreasePerKill = 10;
        });
        GameDifficultyManagerBehaviour difficulty = Get<GameDifficultyManagerBehaviour>("GameDifficultyManager");
        // Tap gives one frame pressed and one released; firing is what brings in the first
        // escorted group.
        Tap("Fire");
        Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { "Carrier", "GunShip", "Interceptor", "ShieldShip" }.Select(n => Live(n).Count));
        float diag = CameraFollow2D.ScreenDiagInWorld;
        Assert.All(Live("Carrier").Concat(Live("GunShip")).Concat(Live("Interceptor")),
            s => Assert.InRange(Vector2.Distance(s.transform.position, Ship.transform.position), 0.6f * diag - 0.5f, diag + 0.5f));

        Fight(() => Gm.PlayerScore > 0, 9);
        Engine.Run(0.1f);
        // One kill takes the full 10 seconds off, so the level reaches 2 within 0.1 seconds of the
        // first score.
        Assert.Equal(2, difficulty.DifficultyLevel);
        float raised = Time.time;
        RunUntil(() => difficulty.DifficultyLevel == 3, 11);
        // With no further kills, the next level takes the full 10 seconds, give or take 0.2.
        Assert.InRange(Time.time - raised, 9.8f, 10.2f);
    }

    [Fact]
    public void Job05_CarriersLaunchDronesInterceptorsBoostShieldShipsHeal()
    {
        Start("MainGame");
        Tap("Fire");
        HealthManager carrier = Live("Carrier")[0].GetComponent<HealthManager>();
        ShipMovementBehaviour interceptor = Live("Interceptor")[0].GetComponent<ShipMovementBehaviour>();
        // The carrier loses 50 health before the chase, so the later health check has room to show
        // healing.
        carrier.TakeDamage(50);
        HashSet<bool> boosting = new HashSet<bool>();
        ReInput.Press("Boost");
        // Each frame the player steers at the carrier with Boost held, and the interceptor's
        // boosting state is recorded.
        Action chase = () =>
        {
            Steer(carrier.transform.position);
            boosting.Add(interceptor.AmBoosting);
        };
        // The set holds at most the values true and false, so a count of 2 means the interceptor
        // was seen both boosting and not boosting.
        RunUntil(() => Live("AIDrone").Count > 0 && boosting.Count == 2, 10, chase);
        // The carrier launches exactly four drones.
        Assert.Equal(4, Live("AIDrone").Count);
        RunUntil(() => Live("AIDrone").Any(d => d.GetComponent<DroneBehaviour>().MyState == DroneState.EngageHostile), 3, chase);
        // The test reads health above 150, after the 50 damage, as the shield ships having healed
        // the carrier.
        Assert.True(carrier.CurrentHealth > 150);
    }

    [Fact]
    public void Job06_HitsDamageKillsScoreWithMultiplierAndBeingHitResetsIt()
    {
        Start("MainGame");
        HealthManager hit = null;
        // The lambda both tests and stores its result, so hit keeps the first capital ship found
        // past 25 percent damage.
        Fight(() => (hit = Object.FindObjectsOfType<HealthManager>().FirstOrDefault(h => h.gameObject.layer == LayerMask.NameToLayer("AICapitalShips") && h.CurrentDamagePercent > 0.25f)) != null);
        // The smoke rate is 150 times the damage fraction, compared to three decimal places. For
        // example, 0.3 damage gives 45 per second.
        Assert.Equal(150 * hit.CurrentDamagePercent, hit.SmokeEmitters[0].emission.rateOverTime.constant, 3);

        Fight(() => Gm.PlayerScore > 0);
        // The score text pads to six digits, so a score of 120 reads 000120. The floating battle
        // text shows the plain number.
        Assert.Equal(Gm.PlayerScore.ToString("D6"), Text("ScoreText"));
        Assert.Equal(Gm.PlayerScore.ToString(), Live("BattleText")[0].GetComponent<TextMeshPro>().text);
        Assert.Single(Live("DingSound"));
        Assert.NotEmpty(Live("SmallExplosion"));
        // By now the camera is no longer centred exactly on the ship in x and y.
        Assert.NotEqual((Vector2)Ship.transform.position, (Vector2)Camera.main.transform.position);

        Fight(() => Gm.Multiplier >= 2, 40);
        Assert.Equal("x " + Gm.Multiplier, Text("MultiplierText"));
        // Fight has released all input, so this waits up to 40 seconds for hits on the idle ship
        // to bring the multiplier back to 1.
        RunUntil(() => Gm.Multiplier == 1, 40);
        Assert.Equal("x 1", Text("MultiplierText"));
    }

    [Fact]
    public void Job07_BossesSpawnInOrderAndDarkOliviaOnHerTimerWithSplits()
    {
        // Bosses come every second and Dark Olivia at 2.5 seconds, so the whole order plays out in
        // a few seconds.
        Start("MainGame", design: () =>
        {
            Get<GameTimeManager>("GameTimeManager").BossSpawnFrequencyInSeconds = 1;
            Get<GameTimeManager>("GameTimeManager").TimeUntilLastBossInSeconds = 2.5f;
        });
        Tap("Fire");
        RunUntil(() => Live("ConvoySegment").Count > 0, 1.1f);
        // The first boss is a convoy of three segments, each with only its first turret mount
        // active.
        Assert.Equal(3, Live("ConvoySegment").Count);
        Assert.All(Live("ConvoySegment"), s => Assert.Equal(new[] { true, false }, new[] { "Turret1Mount", "Turret2Mount" }.Select(t => s.transform.Find(t).gameObject.activeSelf)));
        // No kills have been made, so the first split records a score of 000000.
        Assert.Equal("Split 1: 000000\n", Text("SplitTimerText"));
        RunUntil(() => Live("LaserArmBoss").Count == 1, 1.1f);
        Assert.Equal("Split 2: 000000\n", Text("SplitTimerText"));
        // The short windows chained one after another make the test fail if any boss comes out of
        // order or late.
        RunUntil(() => Live("DarkOlivia").Count == 1, 0.6f);
        RunUntil(() => Live("TrenchSegment").Count == 5, 0.6f);
        // The trench boss has five segments with three turrets each.
        Assert.All(Live("TrenchSegment"), s => Assert.Equal(3, s.GetComponentsInChildren<TurretBehaviour>().Length));
        RunUntil(() => Live("GunShipBoss").Count == 1, 1.1f);
    }

    [Fact]
    public void Job08_PauseStopsTimeShowsMenuPausesMusicSlotsSave()
    {
        // Two upgrades are unlocked, and slot 2 starts with upgrade 1.
        Start("MainGame", new Cycle28SaveData { NumberOfUpgradesUnlocked = 2, Upgrade2 = 1 });
        Assert.False(Shown("PauseMenu"));
        ReInput.Press("Boost");
        Engine.Run(1);
        Tap("Pause");
        // Pausing sets time scale to 0, shows the menu title and stops the music layer.
        Assert.Equal((0f, "Paused", false), (Time.timeScale, Text("PauseTitle"), Playing("ElectronicLayer")));
        Vector3 at = Ship.transform.position;
        string timer = Text("TimerText");
        Engine.Run(1);
        // A second of frames while paused leaves the ship and the timer where they were.
        Assert.Equal((at, timer), (Ship.transform.position, Text("TimerText")));

        Click("Slot1RightButton");
        Click("Slot2LeftButton");
        // Stepping slot 1 right from empty lands on upgrade 2, past the upgrade 1 that slot 2
        // holds. Stepping slot 2 left empties it.
        Assert.Equal(("Each shot may launch a drone.", "No upgrade in this slot."), (Text("Slot1Description"), Text("Slot2Description")));
        // The save is already written while the game is still paused.
        Assert.Equal((2, 0), (Saved().Upgrade1, Saved().Upgrade2));

        Tap("Pause");
        Assert.Equal((1f, false, true), (Time.timeScale, Shown("PauseMenu"), Playing("ElectronicLayer")));
        Engine.Run(0.5f);
        // Boost is still held, so once unpaused the ship climbs again.
        Assert.True(Ship.transform.position.y > at.y + 3);
        Die();
        // Dying keeps the slot choices made in the pause menu.
        Assert.Equal((2, 0), (Saved().Upgrade1, Saved().Upgrade2));
    }

    [Fact]
    public void Job09_EquippedUpgradesReactToBoostAndFireAndPickupEquips()
    {
        Start("MainGame", new Cycle28SaveData { NumberOfUpgradesUnlocked = 6, Upgrade1 = 3, Upgrade2 = 2 });
        // Slots holding upgrades 3 and 2 put these two upgrade objects on the ship when it loads.
        Assert.NotNull(Ship.transform.Find("EngineGunUpgrade(Clone)"));
        Assert.NotNull(Ship.transform.Find("DroneGunUpgrade(Clone)"));
        Tap("Fire");
        ReInput.Press("Boost");
        Engine.Run(0.5f);
        // While the ship faces up, boosting fires projectiles down at more than 20 units per
        // second.
        Assert.Contains(Live("PlayerProjectile"), s => s.GetComponent<Rigidbody2D>().velocity.y < -20);
        Assert.NotEmpty(Live("SmallLaserSound"));
        ReInput.Press("Fire");
        RunUntil(() => Live("PlayerDrone").Count > 0, 3);
        // After a player drone appears, an upgrade pickup is collected within 5 seconds and equips
        // multi shot.
        RunUntil(() => !Shown("UpgradePickup"), 5);
        Assert.NotNull(Ship.transform.Find("MultiShotUpgrade(Clone)"));
    }

    [Fact]
    public void Job10_DeathSavesRunWithoutSteamAndReloadsShowingLastRun()
    {
        Start("MainGame");
        Fight(() => Gm.PlayerScore > 0);
        int score = Gm.PlayerScore;
        Die();
        Assert.True(Live("SmallExplosion").Count >= 2);
        Cycle28SaveData saved = Saved();
        // Both lines show the same padded score, because this first run is also the best. For
        // example, 340 gives Last Cycle: 000340 and Personal Best: 000340.
        string lastRun = $"Last Cycle: {score:D6}\nPersonal Best: {score:D6}";
        // The expected save counts one cycle with two left until the next story, and no upgrades
        // unlocked.
        Assert.Equal((score, 0, 1, 2, lastRun), (saved.HighScore, saved.NumberOfUpgradesUnlocked, saved.TotalNumberCycles, saved.NumberOfCyclesUntilNextStory, saved.LastRunString));
        Engine.Run(0.5f);
        // Half a second after death the game scene has loaded a second time.
        Assert.Equal(2, Log.Count(l => l == "Scene loaded: MainGame"));
        Engine.Frame();
        // After one frame the reloaded scene shows the saved last run, and the score starts again
        // at zero.
        Assert.Equal((lastRun, "000000"), (Text("LastCycleText"), Text("ScoreText")));
        // Without a Steam client, no achievement lines reach the log.
        Assert.DoesNotContain(Log, l => l.StartsWith("Achievement"));
    }

    [Fact]
    public void Job11_CycleEndShowsRunAndDarkOliviasFateAndSaves()
    {
        Start("MainGame", steamName: "Pilot", design: () =>
        {
            // The cycle ends at 5 seconds and Dark Olivia comes at 3, leaving about 2 seconds for
            // her to die before the end.
            Get<GameTimeManager>("GameTimeManager").CycleLengthInSeconds = 5;
            Get<GameTimeManager>("GameTimeManager").TimeUntilLastBossInSeconds = 3;
        });
        Tap("Fire");
        RunUntil(() => Live("DarkOlivia").Count == 1, 3.2f);
        // The test expects 600 damage to kill her outright.
        Live("DarkOlivia")[0].GetComponent<HealthManager>().TakeDamage(600);
        RunUntil(() => !GameManager.GameRunning, 2.5f);
        int score = Gm.PlayerScore;
        Assert.True(score >= 2500);
        Assert.Equal($"Last Cycle: {score:D6}\nPersonal Best: {score:D6}", Text("DeathScreenText"));
        Assert.Equal((true, false, true, true), (Shown("DarkOliviaDead"), Shown("DarkOliviaAlive"), Shown("PlayAgainButton"), Shown("MainMenuButton")));
        Assert.Equal((score, 1), (Saved().HighScore, Saved().TotalNumberCycles));
        // Steam unlocks these two achievements, in this order.
        Assert.Equal(new[] { "SURVIVE_CYCLE27_1_5", "CONQUER_YOURSELF_1_6" }, Achievements());
        Engine.Run(1);
        Assert.Single(Log, l => l == "Scene loaded: MainGame");
        // One second later there has been no reload, and the effects volume sits at -80 dB.
        Assert.Equal(-80f, Db(Scenes.Mixer).Item1);
        Click("PlayAgainButton");
        RunUntil(() => Log.Count(l => l == "Scene loaded: MainGame") == 2, 2);
        // Play Again reloads the game and brings effects back to 0 dB.
        Assert.Equal(0f, Db(Scenes.Mixer).Item1);
    }

    [Fact]
    public void Job12_NamedPilotFliesUnfiredThroughOpenDoorIntoSecretCycleAndGoodEnding()
    {
        // The door's list holds only the hash of the lowercase keyword, yet the pilot is named
        // TestPilot. The test expects them to match, opening the door.
        Start("MainGame", steamName: "TestPilot", design: () => Get<MazeDoorBehaviour>("MazeDoor").KeyWordsHashed = new[] { Md5("testpilot") });
        ReInput.Press("Boost");
        // The pilot never fires, only boosts, and waits for the message to scale in.
        RunUntil(() => Get<TMP_Text>("MessageText").transform.localScale.x > 0.9f, 5);
        Assert.Equal("The fleet is out there again. Fire, and the cycle goes on.", Text("MessageText"));
        // The camera zooms out past size 15, and by then the door is gone.
        RunUntil(() => Camera.main.orthographicSize > 15, 10);
        Assert.False(Shown("Door"));
        RunUntil(() => GameManager.Cycle28, 10);
        Assert.StartsWith("I figured it out.", Text("MessageText"));
        // Entering the secret cycle zooms the camera back in under size 11.
        Assert.True(Camera.main.orthographicSize < 11);
        Engine.Run(2.1f);
        // About two seconds later the normal music layer is silent and the secret cycle music
        // plays.
        Assert.Equal((0f, true), (Get<AudioSource>("ElectronicLayer").volume, Playing("SecretCycleMusic")));
        RunUntil(() => Shown("GoodEndScreenText"), 5);
        Assert.Equal("The cycle is broken. You are free.", Text("GoodEndScreenText"));
        Assert.False(GameManager.GameRunning);
        // The game stops, and both no-shot and completion achievements are unlocked, in this
        // order.
        Assert.Equal(new[] { "NOSHOT_CYCLE27_1_7", "COMPLETE_CYCLE28_1_10" }, Achievements());
    }

    [Fact]
    public void Job13_SoundsScaleVolumeAndPanByDistanceMusicEventsSwellOneLayer()
    {
        Start("MainGame");
        SoundManager sound = Get<SoundManager>("SoundManager");
        float diag = CameraFollow2D.ScreenDiagInWorld;
        // An impact a quarter diagonal to the right pans to 0.5. One 0.9 diagonals to the left
        // pans to -1. Both fit pan equals x offset over half the diagonal, clamped to the range -1
        // to 1.
        sound.PlayImpact(new Vector2(diag / 4, 0));
        AudioSource near = Live("ImpactSound")[0].GetComponent<AudioSource>();
        Assert.Equal(0.5f, near.panStereo, 4);
        // A near sound plays at 0.675 to 0.75 volume, and a far one at about 0.09 to 0.1.
        Assert.InRange(near.volume, 0.9f * 0.75f, 0.75f);
        sound.PlayImpact(new Vector2(-0.9f * diag, 0));
        AudioSource far = Live("ImpactSound").Select(s => s.GetComponent<AudioSource>()).Single(s => s != near);
        Assert.Equal(-1, far.panStereo);
        Assert.InRange(far.volume, 0.09f, 0.1001f);
        Engine.Run(0.3f);
        // Impact sounds are removed within 0.3 seconds.
        Assert.Empty(Live("ImpactSound"));

        string[] layers = { "ElectronicVolume", "OrchestraVolume", "PercussionVolume" };
        Func<float[]> volumes = () => layers.Select(l => sound.MainAudioMixer.GetFloat(l, out float v) ? v : float.NaN).ToArray();
        Assert.Equal(new float[] { 0, 0, 0 }, volumes());
        sound.GetComponent<MusicManagerBehaviour>().StartOrchestraEvent();
        Engine.Run(1.1f);
        // An orchestra event drops the other two layers to -20 dB within 1.1 seconds.
        Assert.Equal(new float[] { -20, 0, -20 }, volumes());
        Engine.Run(5);
        // About five seconds later all three layers are back at 0 dB.
        Assert.Equal(new float[] { 0, 0, 0 }, volumes());
    }

    [Fact]
    public void Job14_AchievementsAndLeaderboardScoresGoThroughSteam()
    {
        // Saving a best of 1 means any real score counts as a new personal best.
        Start("MainGame", new Cycle28SaveData { HighScore = 1 }, "Pilot");
        Engine.Run(0.1f);
        Leaderboard board = Steam.GetLeaderboard(Scenes.LeaderboardName);
        board.FetchScores(Leaderboard.RequestType.Friends, 0, 10);
        // Before the run, the board holds a single entry, at 0.
        Assert.Equal(0, board.Results.Single().Score);
        // The score must pass the saved best of 1 for the run to count as a new best.
        Fight(() => Gm.PlayerScore > 1);
        int score = Gm.PlayerScore;
        Die();
        // The new best unlocks the first upgrade, and Steam records it as the only achievement.
        Assert.Equal(new[] { "FIRST_UPGRADE_1_1" }, Achievements());
        Assert.Contains("Achievement unlocked: FIRST_UPGRADE_1_1", Log);
        // The monthly board is named by the year, an underscore and the two-digit month.
        string month = DateTime.Now.Year + "_" + DateTime.Now.ToString("MM");
        foreach (Leaderboard b in new[] { board, Steam.GetLeaderboard(month) })
        {
            b.FetchScores(Leaderboard.RequestType.Friends, 0, 10);
            Assert.Equal(score, b.Results.Single().Score);
        }
    }

    [Fact]
    public void Job15_MenusTransitionSelectFirstButtonControlsDiscordExit()
    {
        Start("LaunchMenu");
        Engine.Run(0.1f);
        string[] menus = { "MainMenu", "OptionsMenu", "GraphicsMenu", "AudioMenu", "ResetDataMenu", "UpgradesMenu", "Credits" };
        Assert.Equal(new[] { "MainMenu" }, menus.Where(Shown));
        Assert.Equal("PlayButton", EventSystem.current.currentSelectedGameObject.name);
        // Each step names the button to click, the one menu that should then show, and the button
        // that should then be selected.
        foreach (string step in new[] { "Options OptionsMenu Graphics", "Graphics GraphicsMenu GraphicsBack", "GraphicsBack OptionsMenu Graphics", "Audio AudioMenu AudioBack",
            "AudioBack OptionsMenu Graphics", "ResetData ResetDataMenu CancelReset", "CancelReset OptionsMenu Graphics", "OptionsBack MainMenu Play",
            "Upgrades UpgradesMenu UpgradesBack", "UpgradesBack MainMenu Play", "Credits Credits CreditsBack", "CreditsBack MainMenu Play" })
        {
            string[] s = step.Split(' ');
            Click(s[0] + "Button");
            Engine.Run(0.5f);
            Assert.Equal(new[] { s[1] }, menus.Where(Shown));
            // After half a second the shown menu has finished scaling up to full size.
            Assert.Equal(1, GameObject.Find(s[1]).transform.localScale.x);
            Assert.Equal(s[2] + "Button", EventSystem.current.currentSelectedGameObject.name);
        }
        Click("ControlsButton");
        // Opening controls hides every menu.
        Assert.DoesNotContain(menus, Shown);
        Assert.StartsWith("Turn Left / Turn Right: steer", Text("ControlsText"));
        Click("CloseControlsButton");
        Assert.False(Shown("ControlsPanel"));
        Assert.Equal(new[] { "MainMenu" }, menus.Where(Shown));
        Click("DiscordButton");
        Assert.Contains(Log, l => l.Contains("https://discord.gg/"));
        Click("ExitButton");
        // Exit only sets a flag on the engine.
        Assert.True(Engine.QuitRequested);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Job16_LeaderboardsShowSteamBoardsWithSwitchElseTheLastRun(bool steam)
    {
        // With no scene, Start only writes the save, so the Steam client can be set up before the
        // menu loads.
        Start(null, new Cycle28SaveData { LastRunString = "Last Cycle: 000300\nPersonal Best: 000900" });
        if (steam)
        {
            // The rival posts 5000 and disconnects before the pilot connects, so its score is
            // already on the board.
            using (Client rival = new Client("Rival", 2))
            {
                rival.GetLeaderboard(Scenes.LeaderboardName).AddScore(true, 5000);
            }
            Steam = new Client("Pilot", 1);
        }
        Engine.Load("LaunchMenu");
        Engine.Run(0.1f);
        if (!steam)
        {
            Assert.Equal("Last Cycle: 000300\nPersonal Best: 000900", Text("GlobalLeaderboardText"));
            Assert.False(Shown("LeaderboardButton"));
            // Without Steam the global board text shows the saved last run, and there is no switch
            // button.
            return;
        }
        Assert.StartsWith("Global Leaderboard\n<nobr>1<indent=15%>Rival</indent>", Text("GlobalLeaderboardText"));
        // The pilot's own row comes below a dashed line in italics, ranked second behind the
        // rival.
        Assert.Contains("----------\n<nobr><i>2<indent=15%>Pilot</indent>", Text("GlobalLeaderboardText"));
        Assert.StartsWith("Friends Leaderboard\n<nobr><i>2<indent=15%>Pilot", Text("FriendsLeaderboardText"));
        Assert.Equal("Global", Text("LeaderboardButton"));
        // The button toggles between Global and Monthly, showing the name of the board on view.
        Click("LeaderboardButton");
        Engine.Run(0.1f);
        Assert.Equal("Monthly", Text("LeaderboardButton"));
        // On the monthly board the rival is absent and the pilot ranks first.
        Assert.StartsWith("Monthly Leaderboard\n<nobr><i>1<indent=15%>Pilot", Text("GlobalLeaderboardText"));
        Click("LeaderboardButton");
        Engine.Run(0.1f);
        Assert.StartsWith("Global Leaderboard\n<nobr>1<indent=15%>Rival", Text("GlobalLeaderboardText"));
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    public void Job17_StoriesUnlockWithCyclesPageAndLastLineUnlocksBookWorm(int cycles)
    {
        Start("LaunchMenu", new Cycle28SaveData { TotalNumberCycles = cycles }, "Pilot");
        // Story button i shows only when i is at most the cycle count, so 3 cycles show buttons 1
        // to 3.
        Assert.Equal(Enumerable.Range(1, 4).Select(i => i <= cycles), Enumerable.Range(1, 4).Select(i => Shown("StoryButton" + i)));
        // Each line of the text file is one page. A literal backslash-n in it becomes a newline,
        // and the indent and line-height tags are added in front.
        string[] pages = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MenuStoryText.txt")).Split('\n').Select(p => "<line-indent=10%><line-height=150%>" + p.Replace("\\n", "\n")).ToArray();
        string n = cycles.ToString();
        Func<(float, float)> scales = () => (GameObject.Find("StoryPanel" + n).transform.localScale.x, GameObject.Find("Leaderboard").transform.localScale.x);
        Click("StoryButton" + n);
        Engine.Run(0.3f);
        Assert.Equal((1f, 0f), scales());
        // Story n uses zero-based pages 2n-2 and 2n-1; for 3 cycles that is pages 4 and 5.
        Assert.Equal(pages[2 * cycles - 2], Text("StoryText" + n));
        Click("NextPage" + n);
        Engine.Run(0.5f);
        Assert.Equal(pages[2 * cycles - 1], Text("StoryText" + n));
        // Reaching the last page of story 4 unlocks the reading achievement; story 3 unlocks none.
        Assert.Equal(cycles == 4 ? new[] { "BOOK_WORM_1_8" } : new string[0], Achievements());
        Click("NextPage" + n);
        Engine.Run(0.5f);
        // Next Page on the second page wraps back to the first.
        Assert.Equal(pages[2 * cycles - 2], Text("StoryText" + n));
        Click("CloseStory" + n);
        Engine.Run(0.5f);
        // Closing scales the story panel to 0 and the leaderboard back to 1.
        Assert.Equal((0f, 1f), scales());
    }

    [Fact]
    public void Job18_UpgradesMenuListsStepsDescribesAndSaves()
    {
        Start("LaunchMenu", new Cycle28SaveData { NumberOfUpgradesUnlocked = 3, Upgrade1 = 1, Upgrade2 = 2 });
        Click("UpgradesButton");
        Engine.Run(0.5f);
        // Slot dropdowns list Empty followed by every upgrade.
        Assert.Equal(new[] { "Empty", "Multi Shot", "Drone Gun", "Engine Gun" }, Get<TMP_Dropdown>("Slot1Dropdown").options.Select(o => o.text));
        Assert.Equal(("3 Upgrades to Unlock\nNew Personal Best = New Upgrade Unlock", "Each shot may fire a spread from the wings."), (Text("UnlockDescription"), Text("Slot1Description")));
        Click("Slot1RightButton");
        Engine.Run(0.5f);
        // Stepping slot 1 right from upgrade 1 skips upgrade 2, which slot 2 holds, and lands on
        // 3. The save updates at once.
        Assert.Equal((3, "Boosting fires guns out of the engines."), (Get<TMP_Dropdown>("Slot1Dropdown").value, Text("Slot1Description")));
        Assert.Equal((3, 2), (Saved().Upgrade1, Saved().Upgrade2));
        Set("Slot2Dropdown", "3");
        // Giving slot 2 the upgrade that slot 1 holds empties slot 1.
        Assert.Equal((0, 3), (Saved().Upgrade1, Saved().Upgrade2));
        Assert.Equal("No upgrade in this slot.", Text("Slot1Description"));
    }

    [Fact]
    public void Job19_AudioSlidersSetMixerDecibelsKeptForTheGame()
    {
        Start("LaunchMenu");
        Click("OptionsButton");
        Click("AudioButton");
        Set("EffectsSlider", "0.5");
        Set("MusicSlider", "0.1");
        // Mixer decibels fit 80 times the log10 of the slider value. A slider of 0.5 gives -24.082
        // dB and 0.1 gives -80 dB.
        Assert.Equal((-24.082f, -80f), Db(Get<VolumeControlBehaviour>("AudioMenu").MainAudioMixer));
        // The linear slider values, not the decibels, are kept in PlayerPrefs.
        Assert.Equal((0.5f, 0.1f), (PlayerPrefs.GetFloat("EffectsVolumeLinear"), PlayerPrefs.GetFloat("MusicVolumeLinear")));

        Engine.Load("LaunchMenu");
        VolumeControlBehaviour volume = Get<VolumeControlBehaviour>("AudioMenu");
        // Reloading the menu restores the sliders and the mixer from PlayerPrefs before any frame
        // runs.
        Assert.Equal((0.5f, 0.1f), (volume.EffectsSlider.value, volume.MusicSlider.value));
        Assert.Equal((-24.082f, -80f), Db(volume.MainAudioMixer));
        Engine.Frame();
        Click("PlayButton");
        RunUntil(() => Shown("PlayerShip"), 2);
        // The game scene's mixer starts with the same levels.
        Assert.Equal((-24.082f, -80f), Db(Get<SoundManager>("SoundManager").MainAudioMixer));
    }

    [Fact]
    public void Job20_FullScreenToggleAndResolutionDropdownSetTheScreen()
    {
        Start("LaunchMenu");
        Click("OptionsButton");
        Click("GraphicsButton");
        Engine.Frame();
        TMP_Dropdown resolution = Get<TMP_Dropdown>("ResolutionDropdown");
        Assert.Equal(new[] { "1280 x 720", "1600 x 900", "1920 x 1080" }, resolution.options.Select(o => o.text));
        // The highest resolution is selected at first, with full screen on.
        Assert.Equal((2, true), (resolution.value, Get<Toggle>("FullScreenToggle").isOn));
        Set("ResolutionDropdown", "0");
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        Set("FullScreenToggle", "off");
        // Leaving full screen keeps the chosen size and does not change the dropdown's options or
        // selection.
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((3, 0), (resolution.options.Count, resolution.value));
        Set("FullScreenToggle", "on");
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void Job21_ResetDataDeletesTheSaveAndReloadsTheLaunchMenu()
    {
        Start("LaunchMenu", new Cycle28SaveData { HighScore = 900, TotalNumberCycles = 2, LastRunString = "Last Cycle: 000900\nPersonal Best: 000900" });
        Assert.True(Shown("StoryButton1"));
        Click("OptionsButton");
        Click("ResetDataButton");
        Click("ConfirmResetButton");
        // Confirming deletes the save at once and shows the loading panel.
        Assert.Equal((false, true), (SaveGameSystem.DoesSaveGameExist("saveData"), Shown("LoadingPanel")));
        RunUntil(() => Log.Count(l => l == "Scene loaded: LaunchMenu") == 2, 2);
        Engine.Frame();
        // After the reload, no story unlocks and the leaderboard text is empty.
        Assert.Equal((false, "", true), (Shown("StoryButton1"), Text("GlobalLeaderboardText"), Shown("MainMenu")));
    }

    [Fact]
    public void Job22_PlayButtonLoadsTheGameThroughTheProgressLoader()
    {
        Start("LaunchMenu");
        Click("PlayButton");
        // Play hides the menu button and shows the loading panel before the game scene arrives.
        Assert.Equal((false, true), (Shown("PlayButton"), Shown("LoadingPanel")));
        RunUntil(() => Shown("PlayerShip"), 2);
        Assert.False(Shown("MainMenu"));
        Engine.Frame();
        // One frame after the ship appears, the score reads zero.
        Assert.Equal("000000", Text("ScoreText"));
    }

    [Theory]
    [InlineData("Benchmark03")]
    [InlineData("Benchmark03TextMesh")]
    public void Job23_Benchmark03SpawnsLabelsWithTextMeshProOrTextMesh(string scene)
    {
        Start(scene);
        IEnumerable<(string, float, Color)> labels = scene == "Benchmark03" ? Object.FindObjectsOfType<TextMeshPro>().Select(l => (l.text, l.fontSize, l.color))
            : Object.FindObjectsOfType<TextMesh>().Select(l => (l.text, (float)l.fontSize, l.color));
        // Both scenes spawn the same 12 yellow @ labels at size 96.
        Assert.Equal(Enumerable.Repeat(("@", 96f, (Color)new Color32(255, 255, 0, 255)), 12), labels);
    }

    [Fact]
    public void Job24_SpriteOrderGivesSpritesTheNextSortingOrders()
    {
        Start("MainGame");
        int[] ship = Ship.GetComponent<SpriteOrderBehaviour>().SpritesInOrder.Select(s => s.sortingOrder).ToArray();
        // The ship's three sprites take consecutive sorting orders.
        Assert.Equal(new[] { ship[0], ship[0] + 1, ship[0] + 2 }, ship);
        Tap("Fire");
        int[] carrier = Live("Carrier")[0].GetComponent<SpriteOrderBehaviour>().SpritesInOrder.Select(s => s.sortingOrder).ToArray();
        Assert.Equal(Enumerable.Range(carrier[0], carrier.Length), carrier);
        // A carrier spawned later takes orders above all of the ship's.
        Assert.True(carrier[0] > ship[2]);
    }
}

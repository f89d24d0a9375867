/*
 * Tests check one game rule each by driving the game's scenes through the static helpers imported
 * from G. Start loads a scene, optionally with save data, a Steam name and a design hook. The
 * tests then act through Tap, Click, Set and engine runs measured in simulated seconds. They read
 * back on-screen text, component fields, the saved data and the unlocked achievements. Console
 * output and DroneBehaviour.OutOfCameraKillTime are put back in finally blocks so that later tests
 * see them as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facepunch.Steamworks;
using TMPro;
using UnityEngine;
using Xunit;
using static G;

/// <summary>The rules the jobs rest on, one test (or theory) per rule.</summary>
public class Rules : IDisposable
{
    /// <summary>
    /// xUnit disposes each test's instance after the test, so NoErrors runs after every test and
    /// can fail one whose asserts all passed.
    /// </summary>
    public void Dispose() => NoErrors();

    [Fact]
    public void Host_RunsTheFirstFrameBeforeTheFirstCommand()
    {
        // No scene name is given, so Program.Main drives the host from the redirected console
        // input below.
        Start(null);
        TextWriter console = Console.Out;
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        // The click is the first command, with nothing before it, so the Options title in the show
        // output can only appear if a frame ran before the click was handled.
        Console.SetIn(new StringReader("click OptionsButton\nwait 0.5\nshow\n"));
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            // Console output is restored even if Main throws, so later tests do not write into
            // this test's buffer.
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", screen.ToString());
        Assert.Contains("OptionsMenuTitle: Options", screen.ToString());
        Assert.DoesNotContain("MainMenuTitle", screen.ToString());
    }

    [Fact]
    public void Score_KillsTimesMultiplierRisingPastRequirementsToCapResetOnlyAboveOne()
    {
        Start("MainGame");
        // Each kill adds 100 times the multiplier held before that kill, and the multiplier steps
        // up after it. After 3 kills it becomes 2, after 3 more 3, after 4 more 4, and after 5
        // more it reaches the cap of 5. Kill 7 adds 300 (900 to 1200), and the last seven kills
        // add 500 each up to 7600.
        int[] scores = { 100, 200, 300, 500, 700, 900, 1200, 1500, 1800, 2100, 2500, 2900, 3300, 3700, 4100, 4600, 5100, 5600, 6100, 6600, 7100, 7600 };
        int[] multipliers = { 1, 1, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 5, 5 };
        for (int kill = 0; kill < scores.Length; kill++)
        {
            Gm.AddScoreAtLocation(100, Vector3.zero);
            Assert.Equal((scores[kill], multipliers[kill]), (Gm.PlayerScore, Gm.Multiplier));
        }
        // The score is zero-padded to six digits, and at x 5 the multiplier label uses font size
        // 45.
        Assert.Equal(("007600", "x 5", 45f), (Text("ScoreText"), Text("MultiplierText"), Get<TMP_Text>("MultiplierText").fontSize));
        // One floating BattleText shows the 500 points from a kill at x 5, in font size 22.
        Assert.Contains(Live("BattleText"), t => t.GetComponent<TextMeshPro>().text == "500" && t.GetComponent<TextMeshPro>().fontSize == 22);

        // A reset from x 5 goes back to x 1 at font size 33 and clears the kill progress.
        Gm.ResetMultiplier();
        Assert.Equal(("x 1", 33f, 0), (Text("MultiplierText"), Get<TMP_Text>("MultiplierText").fontSize, Gm.MultiplierKillProgress));
        Gm.AddScoreAtLocation(100, Vector3.zero);
        Gm.AddScoreAtLocation(100, Vector3.zero);
        // A reset at x 1 changes nothing, so progress stays at 2 and the next kill is the third
        // one, which lifts the multiplier to 2. That kill still adds only 100 (7800 to 7900).
        Gm.ResetMultiplier();
        Assert.Equal((2, 1), (Gm.MultiplierKillProgress, Gm.Multiplier));
        Gm.AddScoreAtLocation(100, Vector3.zero);
        Assert.Equal((7900, 2), (Gm.PlayerScore, Gm.Multiplier));

        // Once the ship is dead, scoring adds nothing.
        Die();
        Gm.AddScoreAtLocation(100, Vector3.zero);
        Assert.Equal(7900, Gm.PlayerScore);
    }

    /// <summary>
    /// Columns: stored best, stored unlock count, run score, expected best, expected unlock count,
    /// last-run text, achievements. A stored best of 0 is replaced without the NEW PERSONAL BEST
    /// line. Beating 200 unlocks one upgrade only while fewer than 6 are unlocked. The score
    /// achievements in the last row come from the stored 20000, not from the 10000 scored in the
    /// run.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 10000, 10000, 0, "Last Cycle: 010000\nPersonal Best: 010000", "")]
    [InlineData(200, 2, 300, 300, 3, "Last Cycle: 000300\nNEW PERSONAL BEST = NEW UPGRADE UNLOCKED!\nEQUIP IN PAUSE MENU", "FIRST_UPGRADE_1_1")]
    [InlineData(200, 5, 300, 300, 6, "Last Cycle: 000300\nNEW PERSONAL BEST = NEW UPGRADE UNLOCKED!\nEQUIP IN PAUSE MENU", "FIRST_UPGRADE_1_1 ALL_UPGRADES_1_0")]
    [InlineData(200, 6, 300, 300, 6, "Last Cycle: 000300\nNEW PERSONAL BEST", "FIRST_UPGRADE_1_1 ALL_UPGRADES_1_0")]
    [InlineData(20000, 3, 10000, 20000, 3, "Last Cycle: 010000\nPersonal Best: 020000", "SCORE_1K_1_2 SCORE_5K_1_3 SCORE_10K_1_4")]
    public void RunEnd_HighScoreUnlocksTextAndAchievementsFollowStoredHighScore(int stored, int unlocked, int score, int high, int nowUnlocked, string lastRun, string achievements)
    {
        // Sets the Steam name to "Pilot".
        Start("MainGame", new Cycle28SaveData { HighScore = stored, NumberOfUpgradesUnlocked = unlocked }, "Pilot");
        Gm.AddScoreAtLocation(score, Vector3.zero);
        Die();
        Cycle28SaveData saved = Saved();
        Assert.Equal((high, nowUnlocked, lastRun, 1), (saved.HighScore, saved.NumberOfUpgradesUnlocked, saved.LastRunString, saved.TotalNumberCycles));
        Assert.Equal(achievements, string.Join(" ", Achievements()));
    }

    /// <summary>
    /// Columns: stored best split, run score, expected kept split, flag. A stored 0 is replaced
    /// without a flag, 300 is beaten by 500 and flagged, and 800 is kept with no flag.
    /// </summary>
    [Theory]
    [InlineData(0, 500, 500, "")]
    [InlineData(300, 500, 500, "NEW PERSONAL BEST")]
    [InlineData(800, 500, 800, "")]
    public void Splits_FirstTwoBossSpawnsRecordScoreFlaggingOnlyBeatenBest(int best, int score, int kept, string flag)
    {
        // A one-second boss interval lets each split arrive inside the 1.1-second waits below.
        Start("MainGame", new Cycle28SaveData { BestSplit1 = best, BestSplit2 = best }, design: () => Get<GameTimeManager>("GameTimeManager").BossSpawnFrequencyInSeconds = 1);
        Gm.AddScoreAtLocation(score, Vector3.zero);
        Tap("Fire");
        RunUntil(() => Shown("SplitTimerText"), 1.1f);
        Assert.Equal($"Split 1: {score:D6}\n{flag}", Text("SplitTimerText"));
        RunUntil(() => Text("SplitTimerText").StartsWith("Split 2"), 1.1f);
        Assert.Equal($"Split 2: {score:D6}\n{flag}", Text("SplitTimerText"));
        // A third boss spawn, the trench, leaves the Split 2 text in place, so only the first two
        // spawns record a split.
        RunUntil(() => Live("TrenchSegment").Count > 0, 1.1f);
        Assert.StartsWith("Split 2", Text("SplitTimerText"));
        Die();
        Assert.Equal((kept, kept), (Saved().BestSplit1, Saved().BestSplit2));
    }

    [Fact]
    public void Difficulty_LevelsRaiseTargetAndEveryFreqthLevelAValueCappedAtMax()
    {
        Start("MainGame");
        GameDifficultyManagerBehaviour d = Get<GameDifficultyManagerBehaviour>("GameDifficultyManager");
        string[] levels = { "1 1 1 1 1 1 1 1", "2 1 2 2 1 1 1 1", "3 2 2 2 1 1 1 2", "4 2 2 2 2 1 1 2", "4 2 2 2 2 1 1 2", "4 2 2 2 2 1 1 3", "4 2 2 2 2 1 1 3", "4 2 2 2 2 1 1 3", "4 2 2 2 2 1 1 3" };
        for (int level = 1; level <= levels.Length; level++)
        {
            if (level > 1)
            {
                // Level 1 is the starting state and is checked before any increase.
                d.IncreaseDifficulty();
            }
            Assert.Equal(level, d.DifficultyLevel);
            Assert.Equal(levels[level - 1], string.Join(" ", d.CurrentTargetNoCapitalShips, d.CurrentCarrierGroupSize, d.CurrentGunShipGroupSize, d.CurrentInterceptorGroupSize,
                d.CurrentCarrierGroupToSpawn, d.CurrentGunShipGroupToSpawn, d.CurrentInterceptorGroupToSpawn, d.CurrentShieldShipsGroupToSpawn));
        }
    }

    /// <summary>
    /// Columns: outer radius and point x, y in screen diagonals, z, expected x, y. The rows show
    /// (3,0) pulled in to 1 and (0,-0.25) pushed out to -0.6. A point at about 0.707 is left as it
    /// is, and the origin stays put. When the outer radius is 0.3, the inner 0.6 wins, so (3,0)
    /// becomes 0.6.
    /// </summary>
    [Theory]
    [InlineData(1, 3, 0, 5, 1, 0)]
    [InlineData(1, 0, -0.25f, 0, 0, -0.6f)]
    [InlineData(1, 0.5f, 0.5f, 0, 0.5f, 0.5f)]
    [InlineData(1, 0, 0, 0, 0, 0)]
    [InlineData(0.3f, 3, 0, 0, 0.6f, 0)]
    public void SpawnLocation_IsClampedIntoTheRingAroundThePlayer(float outer, float x, float y, float z, float ex, float ey)
    {
        Start("MainGame", design: () => Get<GameDifficultyManagerBehaviour>("GameDifficultyManager").InitialSpawnDistFromPlayerInScreenDiags = outer);
        // Dividing by the diagonal lets the expectations be written in diagonals, compared to
        // three decimals.
        float diag = CameraFollow2D.ScreenDiagInWorld;
        Vector3 spawn = Gm.CorrectSpawnLocation(new Vector3(x * diag, y * diag, z));
        Assert.Equal(ex, spawn.x / diag, 3);
        Assert.Equal(ey, spawn.y / diag, 3);
        Assert.Equal(z, spawn.z);
    }

    [Fact]
    public void Health_FractionsClampSmokeAboveAQuarterKnockBackOnlySurvivors()
    {
        Start("MainGame");
        HealthManager hm = Ship.GetComponent<HealthManager>();
        ShipMovementBehaviour sm = Ship.GetComponent<ShipMovementBehaviour>();
        // Checks the health and the first smoke emitter's rate, rounded to three places.
        Action<int, float> shows = (health, smoke) => Assert.Equal((health, smoke), (hm.CurrentHealth, (float)Math.Round(hm.SmokeEmitters[0].emission.rateOverTime.constant, 3)));
        hm.TakeDamage(0.5f);
        hm.TakeDamage(0.5f);
        shows(300, 0);
        hm.TakeDamage(0.25f);
        shows(299, 0);
        // At 149 health, 151 of 300 points are lost, and 151 × 0.5 gives a smoke rate of 75.5. At
        // 225, exactly a quarter is lost and the rate is 0. At 222, 78 × 0.5 gives 39.
        hm.TakeDamage(150);
        shows(149, 75.5f);
        hm.Heal(5f);
        shows(150, 75);
        hm.Heal(0f);
        shows(151, 74.5f);
        hm.Heal(1000);
        shows(300, 0);
        hm.TakeDamage(75);
        shows(225, 0);
        hm.TakeDamage(3);
        shows(222, 39);
        float v = sm.Velocity.y;
        // A hit that leaves the ship alive adds 0.02 to its vertical velocity for a force of (0,
        // 150).
        hm.TakeDamage(30, new Vector2(0, 150));
        Assert.Equal(v + 0.02f, sm.Velocity.y, 5);
        // A lethal hit clamps health to 0 and damage to 100%, and applies no knockback.
        hm.TakeDamage(500, new Vector2(0, 150));
        Assert.Equal((0, 1f, v + 0.02f), (hm.CurrentHealth, hm.CurrentDamagePercent, sm.Velocity.y));
    }

    /// <summary>
    /// With six unlocked, slot values run from 0 to 6. In the third row a left click from 0 wraps
    /// to 6. In the fourth row the other slot already holds 6, so a left click from 0 lands on 5
    /// instead.
    /// </summary>
    [Theory]
    [InlineData(5, 6, "Slot1RightButton", 0, 6)]
    [InlineData(6, 0, "Slot1RightButton", 0, 0)]
    [InlineData(0, 3, "Slot1LeftButton", 6, 3)]
    [InlineData(0, 6, "Slot1LeftButton", 5, 6)]
    [InlineData(1, 2, "Slot2LeftButton", 1, 0)]
    public void UpgradeSlots_StepSkippingTheOtherSlotAndWrap(int slot1, int slot2, string button, int new1, int new2)
    {
        Start("LaunchMenu", new Cycle28SaveData { NumberOfUpgradesUnlocked = 6, Upgrade1 = slot1, Upgrade2 = slot2 });
        Click("UpgradesButton");
        // A frame passes between opening the upgrades menu and clicking a slot button.
        Engine.Frame();
        Click(button);
        Assert.Equal((new1, new2), (Get<TMP_Dropdown>("Slot1Dropdown").value, Get<TMP_Dropdown>("Slot2Dropdown").value));
        // The new choice is also written to the save data.
        Assert.Equal((new1, new2), (Saved().Upgrade1, Saved().Upgrade2));
    }

    [Fact]
    public void LeaderboardText_TopFiveAroundUserAndFriendsUserInItalicsOnlyWithSteam()
    {
        Start(null);
        for (int i = 1; i <= 5; i++)
        {
            // Each rival submits one score, from 1000 up to 5000, and is disposed before the
            // player's client exists.
            using (Client rival = new Client("Rival" + i, (ulong)(10 + i)))
            {
                rival.GetLeaderboard(Scenes.LeaderboardName).AddScore(true, 1000 * i);
            }
        }
        Steam = new Client("Pilot", 1);
        Engine.Load("LaunchMenu");
        SteamManagerBehaviour smb = Get<SteamManagerBehaviour>("SteamManager");
        // No leaderboard text exists before any engine time passes, so the results only appear
        // after the run below.
        Assert.Equal("", smb.GetGlobalLeaderboardString(LeaderboardType.GLOBAL));
        Engine.Run(0.1f);
        // Rank r shows Rival(6−r) with (6−r)000, highest first. Scores are left-aligned in a
        // ten-character field.
        string top = string.Concat(Enumerable.Range(1, 5).Select(r => $"<nobr>{r}<indent=15%>Rival{6 - r}</indent><indent=75%>{6 - r}000      </indent>\n</nobr>"));
        // The user's own row is wrapped in italics.
        Func<int, string> me = rank => $"<nobr><i>{rank}<indent=15%>Pilot</indent><indent=75%>0         </indent>\n</i></nobr>";
        Assert.Equal("Global Leaderboard\n" + top, smb.GetGlobalLeaderboardString(LeaderboardType.GLOBAL));
        Assert.Equal("----------\n" + me(6), smb.GetGlobalLeaderboardAroundUserString(LeaderboardType.GLOBAL));
        Assert.Equal("Friends Leaderboard\n" + me(6), smb.GetFriendsLeaderboardString(LeaderboardType.GLOBAL));
        // The rivals posted only to the global board, so the user is first on the monthly one.
        Assert.Equal("Monthly Leaderboard\n" + me(1), smb.GetGlobalLeaderboardString(LeaderboardType.MONTHLY));
        Assert.Equal("Pilot", SteamManagerBehaviour.GetUserName());

        Steam.Dispose();
        Steam = null;
        // Reloads the scene with no Steam client, so submitting and unlocking must run without
        // one.
        Engine.Load("LaunchMenu");
        smb = Get<SteamManagerBehaviour>("SteamManager");
        smb.SubmitScoreToLeaderboard(100);
        SteamManagerBehaviour.UnlockAchievement("SCORE_1K_1_2");
        Engine.Run(0.1f);
        Assert.Equal((false, ""), (smb.APIExists, SteamManagerBehaviour.GetUserName()));
        // Requires that neither call logs an achievement line or a failed score.
        Assert.DoesNotContain(Log, l => l.Contains("Achievement") || l.Contains("Score failed"));
    }

    [Fact]
    public void Save_RoundTripsByNameAndDeletesOnlyItsFile()
    {
        Start(null);
        Cycle28SaveData data = new Cycle28SaveData { HighScore = 1, BestSplit1 = 2, BestSplit2 = 3, NumberOfUpgradesUnlocked = 4, Upgrade1 = 5, Upgrade2 = 6,
            LastRunString = "Last Cycle: 000007\nNEW PERSONAL BEST’", TotalNumberCycles = 8, NumberOfCyclesUntilNextStory = -9, CurrentStoryNumber = 10 };
        Assert.Null(SaveGameSystem.LoadGame("a"));
        SaveGameSystem.SaveGame(data, "a");
        SaveGameSystem.SaveGame(new Cycle28SaveData(), "b");
        // Comparing JSON forms checks every field, including the curly apostrophe and the negative
        // story counter.
        Assert.Equal(JsonSerializer.Serialize(data), JsonSerializer.Serialize(SaveGameSystem.LoadGame("a") as Cycle28SaveData));
        Cycle28SaveData fresh = SaveGameSystem.LoadGame("b") as Cycle28SaveData;
        // Default save data starts three cycles from the next story, with an empty last-run text
        // and a zero best.
        Assert.Equal((3, "", 0), (fresh.NumberOfCyclesUntilNextStory, fresh.LastRunString, fresh.HighScore));
        SaveGameSystem.DeleteSaveGame("a");
        // Deleting a missing save a second time must not throw or touch "b".
        SaveGameSystem.DeleteSaveGame("a");
        Assert.Equal((false, true), (SaveGameSystem.DoesSaveGameExist("a"), SaveGameSystem.DoesSaveGameExist("b")));
    }

    /// <summary>
    /// Columns: Steam name, typed name, whether the door opens. A Steam name overrides what is
    /// typed. The check ignores case, since "TESTPILOT" and "TestPilot" both match the hash of
    /// "testpilot".
    /// </summary>
    [Theory]
    [InlineData("Nobody", "testpilot", false)]
    [InlineData(null, "nobody", false)]
    [InlineData("TESTPILOT", "nobody", true)]
    [InlineData(null, "TestPilot", true)]
    public void MazeDoor_OpensWhileSteamElseTypedNameMatchesAndShutsOnceFired(string steamName, string typed, bool opens)
    {
        // The name is typed during the run; a Steam name locks the field.
        Start("MainGame", steamName: steamName, design: () => Get<MazeDoorBehaviour>("MazeDoor").KeyWordsHashed = new[] { Md5("testpilot") });
        Engine.Run(1);
        StringWriter output = new StringWriter();
        // With a Steam name set there is no NameInput control to type into, and the command
        // reports that.
        Commands.Run("set NameInput " + typed, output);
        Assert.Equal(steamName != null, output.ToString().StartsWith("No control named NameInput"));
        Engine.Run(0.6f);
        Assert.Equal(steamName ?? typed, Get<TMP_InputField>("NameInput").text);
        // The Door object is shown exactly while the door is closed.
        Assert.Equal((!opens, opens), (Shown("Door"), MazeDoorBehaviour.DoorOpen));
        // Firing shuts an open door.
        Tap("Fire");
        Engine.Run(0.6f);
        Assert.Equal((true, false), (Shown("Door"), MazeDoorBehaviour.DoorOpen));
    }

    /// <summary>
    /// A slider at 0 is stored as 0.1, and 80 × log10(0.1) = −80 dB.
    /// </summary>
    [Theory]
    [InlineData("0", 0.1f, -80f)]
    public void Volume_SlidersSetTheMixerTo80Log10OfTheirClampedValue(string set, float linear, float db)
    {
        Start("LaunchMenu");
        Click("OptionsButton");
        Click("AudioButton");
        foreach (string slider in new[] { "EffectsSlider", "MusicSlider" })
        {
            // Setting 0.3 first makes the move to the tested value a real change.
            Set(slider, "0.3");
            Set(slider, set);
        }
        VolumeControlBehaviour volume = Get<VolumeControlBehaviour>("AudioMenu");
        Assert.Equal((db, db), Db(volume.MainAudioMixer));
        Assert.Equal((linear, linear), (PlayerPrefs.GetFloat("EffectsVolumeLinear"), PlayerPrefs.GetFloat("MusicVolumeLinear")));
    }

    [Theory]
    [InlineData(1, "24:00:00")]
    [InlineData(0.999f, "23:58:33")]
    public void TimeLeft_ShowsTheFractionLeftAsHoursOfADay(float left, string shown)
    {
        Start("MainGame");
        GameTimeManager.TimeLeftDecimal = left;
        Assert.Equal(shown, Get<GameTimeManager>("GameTimeManager").GetTimeLeftAsStringInHours());
    }

    [Fact]
    public void SecretCycle_StartsWhenCycleRunsOutUnfiredAndFiringEndsTheRunOnce()
    {
        Start("MainGame", steamName: "Nobody", design: () => Get<GameTimeManager>("GameTimeManager").CycleLengthInSeconds = 2);
        // Boosting rather than firing keeps the cycle unfired, so it can run out into the secret
        // cycle.
        Tap("Boost");
        RunUntil(() => GameManager.Cycle28, 2.2f);
        Assert.StartsWith("Something’s not right here.", Text("MessageText"));
        Assert.Equal(new[] { "NOSHOT_CYCLE27_1_7" }, Achievements());
        Tap("Fire");
        Engine.Run(0.4f);
        // Firing ends the run, recording one cycle and counting the story timer down from its
        // default of 3 to 2.
        Assert.Equal((1, 2), (Saved().TotalNumberCycles, Saved().NumberOfCyclesUntilNextStory));
        Engine.Run(0.2f);
        // The first load plus one reload; the extra 0.2 s shows the run ends only once.
        Assert.Equal(2, Log.Count(l => l == "Scene loaded: MainGame"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CapitalShips_WarpOutWithEscortsNearTheCapitalShipEndLaunchingNoDronesOrDieOnce(bool killed)
    {
        Start("MainGame", design: () =>
        {
            // Moves the end point to where the ships warp out, and the 100-unit trigger would let
            // carriers launch drones near it.
            GameObject.Find("CapitalShipEnd").transform.position = new Vector3(60, 30, 0);
            Gm.CarrierPrefab.GetComponent<CarrierBehaviour>().DroneTriggerDist = 100;
        });
        Tap("Fire");
        Assert.Equal(1, GunShipBehaviour.NumberAlive);
        List<GameObject> ships = new[] { "Carrier", "GunShip", "Interceptor", "ShieldShip" }.SelectMany(Live).ToList();
        if (killed)
        {
            // In the killed case every ship dies before the warp-out step.
            ships.ForEach(s => s.GetComponent<HealthManager>().TakeDamage(10000));
        }
        Engine.Run(0.1f);
        Assert.Empty(new[] { "Carrier", "GunShip", "Interceptor", "ShieldShip", "AIDrone" }.SelectMany(Live));
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { CarrierBehaviour.NumberAlive, GunShipBehaviour.NumberAlive, InterceptorBehaviour.NumberAlive, ShieldShipBehaviour.NumberAlive });
        // Ships that warp out are not counted as kills, only destroyed ones are.
        Assert.Equal(killed ? ships.Count : 0, CarrierBehaviour.NumberKilled + GunShipBehaviour.NumberKilled + InterceptorBehaviour.NumberKilled + ShieldShipBehaviour.NumberKilled);
    }

    [Fact]
    public void Drones_FlockTowardNeighboursAndLeaveOnceOffCameraTooLongWithAFreshTimer()
    {
        Start("MainGame");
        Engine.Run(1.1f);
        Gm.SpawnCarrier(Vector3.zero);
        CarrierBehaviour carrier = Live("Carrier")[0].GetComponent<CarrierBehaviour>();
        // Moves the carrier far from the start, and the test then treats its drones as off camera.
        carrier.transform.position = new Vector3(500, 0, 0);
        Engine.Frame();
        Array.ForEach(carrier.DroneLaunchers, l => l.LaunchDrones(2));
        List<DroneBehaviour> drones = Live("AIDrone").Select(d => d.GetComponent<DroneBehaviour>()).ToList();
        Engine.Run(0.02f);
        // The two pairs, launched 3 apart, each steer one unit toward the other.
        Assert.InRange(drones.Max(d => d.TargetLocation.y) - drones.Min(d => d.TargetLocation.y), 0.9f, 1.1f);

        float limit = DroneBehaviour.OutOfCameraKillTime;
        // A half-second limit keeps the test short; the finally block restores the shared static.
        DroneBehaviour.OutOfCameraKillTime = 0.5f;
        try
        {
            Engine.Run(0.38f);
            // 0.4 s have passed, under the 0.5 s limit, so these drones are destroyed by damage
            // rather than by the timer.
            drones.ForEach(d => d.Hm.TakeDamage(1000));
            Engine.Run(0.02f);
            Assert.Equal(0, DroneBehaviour.Population);
            carrier.DroneLaunchers[0].LaunchDrones(1);
            Engine.Run(0.2f);
            Assert.Equal(1, DroneBehaviour.Population);
            // The new drone leaves after 0.6 s in total, so its timer started fresh at launch.
            Engine.Run(0.4f);
            Assert.Equal(0, DroneBehaviour.Population);
            int score = Gm.PlayerScore;
            DroneBehaviour.OutOfCameraKillTime = 0;
            carrier.DroneLaunchers[0].LaunchDrones(1);
            Live("AIDrone").Single().GetComponent<HealthManager>().TakeDamage(1000);
            Engine.Run(0.02f);
            // With a zero limit the drone is gone after one step, and the 1000-point hit gives the
            // player no score.
            Assert.Equal((0, score), (DroneBehaviour.Population, Gm.PlayerScore));
        }
        finally
        {
            DroneBehaviour.OutOfCameraKillTime = limit;
        }
    }

    [Fact]
    public void Convoy_SegmentsCircleThePlayerOnceTheirLeaderDiesThoughThePoolReusesIt()
    {
        Start("MainGame", design: () => Get<GameTimeManager>("GameTimeManager").BossSpawnFrequencyInSeconds = 1);
        Tap("Fire");
        RunUntil(() => Live("ConvoySegment").Count == 3, 1.1f);
        List<TrainElementBehaviour> convoy = Live("ConvoySegment").Select(s => s.GetComponent<TrainElementBehaviour>()).ToList();
        // The head is the only segment without a leader, and the second segment follows it.
        TrainElementBehaviour head = convoy.Single(s => s.Leader == null);
        TrainElementBehaviour second = convoy.Single(s => s.Leader == head);
        head.Hm.TakeDamage(10000);
        Engine.Run(0.1f);
        // Spawning a one-segment convoy takes the dead head's object back from the pool.
        Get<BossManagerBehaviour>("BossManager").SpawnConvoy(1);
        Assert.True(head.gameObject.activeSelf);
        Engine.Run(0.1f);
        // The second segment still drops its leader, even though that object is active again.
        Assert.Null(second.Leader);
    }
}

/*
 * Drives the game clock each physics tick by counting down several separate timers. While the game
 * runs and the timer has been started, it asks GameManager to end the cycle, raise the difficulty
 * and spawn capital ships, and asks BossManagerBehaviour to spawn bosses. The countdowns only
 * advance after StartTimer. The remaining fraction of the cycle is published through the static
 * TimeLeftDecimal, so other code can read it without a reference. Bosses spawn in the order of
 * BossToSpawn, and each regular boss spawn may record a score split.
 */
using System;
using UnityEngine;

// Deals with timers for spawning capital ships and bosses

public class GameTimeManager : MonoBehaviour
{
    public float SpawnCheckFrequency;   // how often the GameManager will check for additional spawns

    public float CycleLengthInSeconds;  // how long the cycle is, accounting for pauses
    public float DifficultyLevelLengthInSeconds;    // how long before the difficulty increases, accounting for pauses
    public float DifficultyTimerDecreasePerKill;    // how much to decrease the difficulty timer by on a capital ship kill
    public float BossSpawnFrequencyInSeconds;   // how much time between boss spawns
    /// <summary>
    /// Countdown for SpawnDarkOlivia. It is reloaded after each spawn, so the last boss repeats on
    /// this interval for as long as the timer runs.
    /// </summary>
    public float TimeUntilLastBossInSeconds;

    /// <summary>
    /// Static, so it outlives this component. Start sets it back to 1, and it is forced to 0 once
    /// Cycle28 is set.
    /// </summary>
    public static float TimeLeftDecimal = 1;     // this is a fraction of the whole game that is remaining. 

    private GameManager Gm;
    private BossManagerBehaviour BMB;

    // these are all self documenting
    private float timeElapsed;  
    /// <summary>
    /// Kills can push this below zero as well as time. UpdateDifficulty acts on the first running
    /// tick on which it is negative.
    /// </summary>
    private float timeUntilDifficultyIncrease;
    private float timeUntilNextBoss;
    private float timeUntilLastBoss;
    private float timeUntilSpawnCheck;
    private float timeLeft;
    private TimeSpan timeSpan;
    private string timeString;
    private int sector;
    private int bossNumber;

    public bool TimerRunning;
    
    private void Start()
    {
        // Both objects are found by name once here, so they must exist in the scene when Start
        // runs.
        Gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        BMB = GameObject.Find("BossManager").GetComponent<BossManagerBehaviour>();

        timeElapsed = 0.0f;
        timeUntilDifficultyIncrease = DifficultyLevelLengthInSeconds;
        timeUntilNextBoss = BossSpawnFrequencyInSeconds;
        timeUntilLastBoss = TimeUntilLastBossInSeconds;
        // Starting at zero means the first capital ship check happens on the first running tick,
        // because one fixedDeltaTime takes it below zero.
        timeUntilSpawnCheck = 0.0f;
        sector = 0;
        TimeLeftDecimal = 1.0f;
        bossNumber = 0;
        // Nothing counts down until StartTimer is called.
        TimerRunning = false;
    }

    public void StartTimer()
    {
        TimerRunning = true;
    }

    // reduce the difficulty timer by some amount (usually because of a kill)
    public void DecreaseDifficultyTimerBecauseOfKill(int multiplier)
    {
        // Example: with DifficultyTimerDecreasePerKill 5 and multiplier 2, a kill removes 10
        // seconds.
        timeUntilDifficultyIncrease -= (DifficultyTimerDecreasePerKill * multiplier);
    }

    // get the time left until the end of the game as a string
    public string GetTimeLeftAsStringInHours()
    {
        // TimeLeftDecimal is read as a fraction of one day, so a full cycle shows as 24 hours
        // whatever CycleLengthInSeconds is. For example, 0.5 gives 12:00:00 and 0.25 gives
        // 06:00:00.
        timeSpan = TimeSpan.FromDays(TimeLeftDecimal);
        // TotalHours is cast instead of using Hours, so a value of 1.0 prints 24 rather than
        // wrapping to 00.
        timeString = ((int)timeSpan.TotalHours).ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
        return timeString;
    }

    private void FixedUpdate()
    {
        // Once Cycle28 is set, every timer stops and the displayed time stays at zero.
        if (GameManager.Cycle28)
        {
            TimeLeftDecimal = 0.0f;
            return;
        }
        // UpdateTime runs even before the timer starts, so TimeLeftDecimal is refreshed every
        // tick, but its countdowns only move while TimerRunning is true.
        UpdateTime(Time.fixedDeltaTime);
        if (GameManager.GameRunning && TimerRunning)
        {
            UpdateCycle();
            UpdateDifficulty();
            UpdateBoss();
            UpdateSpawnCheck();
        }
    }

    private void UpdateTime(float dt)
    {
        if (TimerRunning) {
            timeElapsed += dt;
            timeUntilDifficultyIncrease -= dt;
            timeUntilNextBoss -= dt;
            timeUntilLastBoss -= dt;
            timeUntilSpawnCheck -= dt;
        }
        // Example: a 600 second cycle with 150 seconds elapsed gives timeLeft 450 and
        // TimeLeftDecimal 0.75.
        timeLeft = CycleLengthInSeconds - timeElapsed;
        TimeLeftDecimal = (timeLeft / CycleLengthInSeconds);
    }

    private void UpdateCycle()
    {
        // Nothing here resets timeElapsed, so this branch repeats each tick until GameManager
        // stops the game or the timer, or sets Cycle28.
        if (timeElapsed > CycleLengthInSeconds)
        {
            // A cycle that runs out before the player has ever pressed fire goes to StartCycle28
            // instead of a reset.
            if (InputManager.PlayerHasFired) {
                Gm.ResetGameOnCycleEnd();

            } else {
                Gm.StartCycle28();
            }
        }
    }

    private void UpdateDifficulty()
    {
        // Before the first shot the countdown keeps running and may go negative; the increase then
        // happens on the first tick after firing.
        if (!InputManager.PlayerHasFired) { return; }
        if (timeUntilDifficultyIncrease < 0.0f)
        {
            Gm.IncreaseDifficultyLevel();
            // Reloaded to the full length rather than added to, so any time spent below zero is
            // dropped.
            timeUntilDifficultyIncrease = DifficultyLevelLengthInSeconds;
        }
    }

    private void UpdateSpawnCheck()
    {
        if (GameManager.Cycle28)
            return;

        if (timeUntilSpawnCheck < 0.0f)
        {
            Gm.CheckAndSpawnCapitalShips();
            // The next check comes after SpawnCheckFrequency seconds of running time.
            timeUntilSpawnCheck = SpawnCheckFrequency;
        }
    }

    private void UpdateBoss()
    {
        // Both boss countdowns keep running before the first shot, so an overdue boss spawns on
        // the first tick after firing.
        if (!InputManager.PlayerHasFired) { return; }
        // spawn a regular boss
        if (timeUntilNextBoss < 0.0f)
        {
            // bossNumber indexes BMB.BossToSpawn in order. A value with no case here spawns
            // nothing, but it still advances the index and records a split.
            switch (BMB.BossToSpawn[bossNumber])
            {
                case BossType.CONVOY:
                    // Only the convoy is given the current difficulty level.
                    BMB.SpawnConvoy(Gm.GDM.DifficultyLevel);
                    break;
                case BossType.LASERARM:
                    BMB.SpawnLaserArmBoss();
                    break;
                case BossType.TRENCH:
                    BMB.SpawnLaserTrenchBoss();
                    break;
                case BossType.GUNSHIP:
                    BMB.SpawnGunShipBoss();
                    break;
            }
            bossNumber++;
            timeUntilNextBoss = BossSpawnFrequencyInSeconds;
            // Runs once per regular boss spawn, so sector equals the number of regular bosses
            // spawned so far.
            SplitTime();
        }

        // spawn the last boss (dark olivia)
        if (timeUntilLastBoss < 0.0f)
        {

            BMB.SpawnDarkOlivia();
            timeUntilLastBoss = TimeUntilLastBossInSeconds;
        }
    }

    private void SplitTime()
    {
        // Only sectors 1 and 2 have cases; later spawns raise sector without recording anything.
        sector++;
        switch (sector)
        {
            case 1:
                // A stored best of zero or less counts as no record, so the current score is saved
                // and shown without the new-best flag. Otherwise the flag is true only when the
                // score beats the record, and a tie keeps the old best.
                if (Gm.GameData.BestSplit1 > 0) {
                    if (Gm.PlayerScore > Gm.GameData.BestSplit1) {
                        Gm.GameData.BestSplit1 = Gm.PlayerScore;
                        Gm.UIM.StartSplitTimerText(sector, Gm.PlayerScore, true);
                    } else {
                        Gm.UIM.StartSplitTimerText(sector, Gm.PlayerScore, false);
                    }
                } else {
                    Gm.GameData.BestSplit1 = Gm.PlayerScore;
                    Gm.UIM.StartSplitTimerText(sector, Gm.PlayerScore, false);
                }
                break;
            case 2:
                // Same rules as sector 1, checked against BestSplit2.
                if (Gm.GameData.BestSplit2 > 0) {
                    if (Gm.PlayerScore > Gm.GameData.BestSplit2) {
                        Gm.GameData.BestSplit2 = Gm.PlayerScore;
                        Gm.UIM.StartSplitTimerText(sector, Gm.PlayerScore, true);
                    } else {
                        Gm.UIM.StartSplitTimerText(sector, Gm.PlayerScore, false);
                    }
                } else {
                    Gm.GameData.BestSplit2 = Gm.PlayerScore;
                    Gm.UIM.StartSplitTimerText(sector, Gm.PlayerScore, false);
                }
                break;
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one game session: spawning, score and multiplier, pause, and end-of-run saving. The static
/// flags are reset in Start because they outlive scene reloads.
/// </summary>
public class GameManager : MonoBehaviour
{
    //Game State
    public static bool GameRunning;
    public static bool Cycle28;
    public static Vector2 CapitalShipTarget;
    public static bool Paused;

    public GameObject PauseMenu;

    public float SpawnRadius;
    public float GroupSeparationInDiags;
    public float MinSpawnDistFromPlayerInScreenDiags;

    //Score & Multiplier
    public int Multiplier;
    public int MultiplierKillProgress;

    public int[] MultiplierKillRequirements;

    public static float DistToChangeCapitalShipTarget = 100f;

    //Game Objects
    public UIManager UIM;
    public GameDifficultyManagerBehaviour GDM;
    public SteamManagerBehaviour SMB;

    public int PlayerScore;
    public Transform CapitalShipEnd;

    public GameObject CarrierPrefab;
    public int CarrierPoolNum;
    public GameObject SmallGunShipPrefab;
    public int SmallGunShipPoolNum;
    public GameObject InterceptorPrefab;
    public int InterceptorPoolNum;
    public GameObject ShieldShipPrefab;
    public int ShieldShipPoolNum;
    public GameObject FloatingBattleTextPrefab;
    public int FloatingBattleTextPoolNum;
    public float FloatingBattleTextDisplayTime;

    public Transform PlayerTransform;

    public Cycle28SaveData GameData;
    
    private FastPool carrierPool;
    private FastPool smallGunShipPool;
    private FastPool shieldShipPool;
    private FastPool floatingBattleTextPool;
    private FastPool interceptorPool;
    private GameObject lastSpawnObj;
    private GameObject lastSpawnUI;

    private Vector2 tVec2;
    private Vector3 tVec32;

    private SoundManager Sm;
    private float pitch;

    private GameObject lastSpawnObj2;
    private Vector3 posOut;
    private Vector2 posOutTemp;
    private float minSpawnDistFromPlayer;

    private GameTimeManager GTM;

    private float spawnDist;
    private float maxSpawnDist;

    private Vector3 groupMemberSpawnPoint;


    //Cycle 28 Info
    private int capitalShipMask;
    private Collider2D[] capitalShipNeighbours;
    private int numberOfCapitalShips;
    private float searchRadius;
    /// <summary>
    /// Cap on capital ships counted per query. Counts above 25 read as 25, so spawning simply stops
    /// being triggered.
    /// </summary>
    private int maxNeighbours = 25;



    private void Awake()
    {
        // The save data is loaded in Awake so GameData is ready before Start passes LastRunString
        // to the UI.
        LoadGameData();
    }

    // Start is called before the first frame update
    void Start()
    {
        GameRunning = true;
        Cycle28 = false;
        // Statics survive SceneManager.LoadScene, so every counter and flag is cleared here on
        // each reload.
        DroneBehaviour.Population = 0;
        Paused = false;
        PauseMenu.SetActive(false);
        Cursor.visible = false;

        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
        Sm = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        GDM = GameObject.Find("GameDifficultyManager").GetComponent<GameDifficultyManagerBehaviour>();
        SMB = GameObject.Find("SteamManager").GetComponent<SteamManagerBehaviour>();

        PlayerScore = 0;
        Multiplier = 1;
        MultiplierKillProgress = 0;
        UIM.UpdateMultiplierText(Multiplier);
        UIM.UpdateScoreText(PlayerScore);

        CapitalShipTarget = CapitalShipEnd.position;

        floatingBattleTextPool = FastPoolManager.GetPool(FloatingBattleTextPoolNum, FloatingBattleTextPrefab, true);

        carrierPool = FastPoolManager.GetPool(CarrierPoolNum, CarrierPrefab, true);
        smallGunShipPool = FastPoolManager.GetPool(SmallGunShipPoolNum, SmallGunShipPrefab, true);
        interceptorPool = FastPoolManager.GetPool(InterceptorPoolNum, InterceptorPrefab, true);
        shieldShipPool = FastPoolManager.GetPool(ShieldShipPoolNum, ShieldShipPrefab, true);


        CarrierBehaviour.NumberKilled = 0;
        CarrierBehaviour.NumberAlive = 0;
        GunShipBehaviour.NumberKilled = 0;
        GunShipBehaviour.NumberAlive = 0;
        InterceptorBehaviour.NumberKilled = 0;
        InterceptorBehaviour.NumberAlive = 0;
        ShieldShipBehaviour.NumberKilled = 0;
        ShieldShipBehaviour.NumberAlive = 0;


        GTM = GameObject.Find("GameTimeManager").GetComponent<GameTimeManager>();

        capitalShipMask = LayerMask.GetMask("AICapitalShips");
        capitalShipNeighbours = new Collider2D[maxNeighbours];

        UIM.StartLastRunText(GameData.LastRunString);
    }

    private void FixedUpdate()
    {
        if (Cycle28 && GameRunning)
        {
            // During cycle 28, firing ends the run through the death path and reloads the scene.
            if (InputManager.PlayerHasFired)
            {
                ResetGameOnDeath();
            }
        } 
    }

    #region Cycle Helper Methods

    public void StartCycle28()
    {
        // This guard keeps the music, message and achievements from firing more than once per run.
        if (!Cycle28)
        {
            Cycle28 = true;
            Sm.StartCycle28Music();

            if (MazeDoorBehaviour.DoorOpen)
            {
                UIM.DisplayMessage("I figured it out. Maybe I had some help, but does that matter? As long as" 
                    + " I learned their lesson. To accept them for who they really are. Then, and only then, were"
                    + " all these cycles worth it.", 15f); 
            }
            else
            {
                UIM.DisplayMessage("Something’s not right here. Why hasn’t the cycle started again?" 
                    + " What are they trying to tell me? I feel like I have half the answer. Or maybe half the question.", 15f);
            }

            //Unlock Achievements
            SteamManagerBehaviour.UnlockAchievement("NOSHOT_CYCLE27_1_7");
            if (PlayerScore > 0)
            {
                SteamManagerBehaviour.UnlockAchievement("NOSHOTSCORE_CYCLE27_1_9");
            }
        }

    }

    public void EndCycle28()
    {
        GameRunning = false;

        //Unlock Achievements
        SteamManagerBehaviour.UnlockAchievement("COMPLETE_CYCLE28_1_10");


        UIM.ShowGoodEndScreen();
    }

    public void ResetGameOnCycleEnd()
    {
        ResetGame(true);
    }

    public void ResetGameOnDeath()
    {
        ResetGame(false);
    }

    /// <summary>
    /// Order matters: achievements and high score are updated first, then the cycle counters, then
    /// the leaderboard submit and save, and only on death is a reload scheduled. A cycle end leaves
    /// the end screen up with no reload.
    /// </summary>
    private void ResetGame(bool cycleEnd)
    {

        //Update the game data information

        GameRunning = false;

        //Unlock Achievements
        if (cycleEnd)
        {
            SteamManagerBehaviour.UnlockAchievement("SURVIVE_CYCLE27_1_5");
        }
        
        if (cycleEnd && DarkOliviaBehaviour.KilledByPlayer)
        {
            SteamManagerBehaviour.UnlockAchievement("CONQUER_YOURSELF_1_6");
        }
        
        // A stored high score of 0 means there was no earlier scored run. That path records the
        // first score and grants no score or upgrade achievements.
        if (GameData.HighScore > 0)
        {
            //Check the achievements if there was a high score

            //Scoring
            if (PlayerScore >= 1000)
            {
                SteamManagerBehaviour.UnlockAchievement("SCORE_1K_1_2");
            }
            if (PlayerScore >= 5000)
            {
                SteamManagerBehaviour.UnlockAchievement("SCORE_5K_1_3");
            }
            if (PlayerScore >= 10000)
            {
                SteamManagerBehaviour.UnlockAchievement("SCORE_10K_1_4");
            }

            // One upgrade unlocks per new high score, never by simple play. GameData.HighScore is
            // already overwritten before it reaches the UI.
            if (PlayerScore > GameData.HighScore)
            {
                
                //There has been a new high score

                //Update the high score
                GameData.HighScore = PlayerScore;

                //Check if it unlocked a new upgrade, and show panel if so and have more to check for

                //update the run string, and show the end screen
                //!!! REMEMBER This is have got a copy of the score replaced by the new high score (sneaky)
                //Normal HS: [%s] \n Cycles: [%d] Survived: [%d] \n Kills: [%d]
                //New HS: [%s] \n This Run: [%d] \n Cycles [%d] Survived: [%d] \n Kills: [%d] \n\n [ Upgrades Unlocked! ]

                if(GameData.NumberOfUpgradesUnlocked < UpgradeManagerBehaviour.TotalNumberOfUpgrades)
                {
                    //It unlocked a new upgrade, display invitation message and update game data
                    //then, acheivements pls.

                    SteamManagerBehaviour.UnlockAchievement("FIRST_UPGRADE_1_1");


                    //Update
                    GameData.NumberOfUpgradesUnlocked++;

                    if (GameData.NumberOfUpgradesUnlocked == UpgradeManagerBehaviour.TotalNumberOfUpgrades)
                    {
                        //Unlocked all the upgrades
                        SteamManagerBehaviour.UnlockAchievement("ALL_UPGRADES_1_0");
                    }

                    if (cycleEnd)
                    {
                        UIM.ShowEndGameScreen(PlayerScore, GameData, true, true, DarkOliviaBehaviour.KilledByPlayer);
                    }

                    GameData.LastRunString = UIM.GetLastRunString(PlayerScore, GameData, true, true);




                }
                else
                {
                    // Every upgrade is already unlocked, so both achievements are unlocked here
                    // anyway.
                    SteamManagerBehaviour.UnlockAchievement("FIRST_UPGRADE_1_1");
                    SteamManagerBehaviour.UnlockAchievement("ALL_UPGRADES_1_0");

                    if (cycleEnd)
                    {
                        UIM.ShowEndGameScreen(PlayerScore, GameData, true, false, DarkOliviaBehaviour.KilledByPlayer);
                    }

                    GameData.LastRunString = UIM.GetLastRunString(PlayerScore, GameData, true, false);
                }




            }
            else
            {
                //It did not unlock any upgrades, just show the normal end game change

                //New HS: [%s] \n This Run: [%d] \n Cycles [%d] Survived: [%d] \n Kills: [%d]

                if (cycleEnd)
                {
                    UIM.ShowEndGameScreen(PlayerScore, GameData, false, false, DarkOliviaBehaviour.KilledByPlayer);
                }

                GameData.LastRunString = UIM.GetLastRunString(PlayerScore, GameData, false, false);

            }


        }
        else
        {
            //Old high score is 0 (never played)
            GameData.HighScore = PlayerScore;

            //Normal HS: [%s] \n Cycles: [%d] Survived: [%d] \n Kills: [%d]
            if (cycleEnd)
            {
                UIM.ShowEndGameScreen(PlayerScore, GameData, false, false, DarkOliviaBehaviour.KilledByPlayer);
            }

            GameData.LastRunString = UIM.GetLastRunString(PlayerScore, GameData, false, false);

        }




        //Update the other data
        GameData.NumberOfCyclesUntilNextStory = GameData.NumberOfCyclesUntilNextStory - 1;
        GameData.TotalNumberCycles = GameData.TotalNumberCycles + 1;


        //Finally submit to leaderboard and save to local save
        SMB.SubmitScoreToLeaderboard(PlayerScore);
        SaveGameData();



        if (!cycleEnd)
        {
            //Add a little delay before restarting the game
            Invoke("ReloadScene", 0.5f);
        }

        
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene("MainGame");
    }

    public void PauseEvent()
    {

        if (GameRunning)
        {
            // timeScale is the source of truth for pause state, so Paused and the menu follow it.
            if (Time.timeScale > 0)
            {
                Time.timeScale = 0;
                Paused = true;
                PauseMenu.SetActive(true);
                Cursor.visible = true;

                Sm.PauseMusic();
            }
            else
            {
                Time.timeScale = 1;
                Paused = false;
                PauseMenu.SetActive(false);
                Cursor.visible = false;

                Sm.UnPauseMusic();
            }
        }

    }

    #endregion

    #region Spawning Stuff

    public void IncreaseDifficultyLevel()
    {
        GDM.IncreaseDifficulty();
    }


    public void CheckAndSpawnCapitalShips()
    {
        //All ships follow unified spawning and deletion rules
        numberOfCapitalShips = GetNumberOfCapitalShipsAroundPlayer();

        //If there are fewer capital ships near the player than the target, spawn more groups
        if (numberOfCapitalShips < GDM.CurrentTargetNoCapitalShips)
        {
            // A shortfall of even one ship spawns the full set of groups, so the count can
            // overshoot the target.
            for (int i = 0; i < GDM.CurrentCarrierGroupToSpawn; i++)
            {
                SpawnCarrierGroup();
            }

            for (int i = 0; i < GDM.CurrentGunShipGroupToSpawn; i++)
            {
                SpawnSmallGunGroup();
            }

            for (int i = 0; i < GDM.CurrentInterceptorGroupToSpawn; i++)
            {
                SpawnInterceptorGroup();
            }
        }
    }


    //All Group spawners need an initial spawn position in world space
   

    private void SetRandomSpawnPointAtVec2()
    {
        // Picks a uniform point inside a circle of SpawnRadius around the current spawn centre,
        // then clamps it to the allowed ring around the player.
        tVec2 = Random.insideUnitCircle;
        tVec2.x = GDM.CurrentEnemySpawnLocation.x + (SpawnRadius * tVec2.x);
        tVec2.y = GDM.CurrentEnemySpawnLocation.y + (SpawnRadius * tVec2.y);

        tVec32.x = tVec2.x;
        tVec32.y = tVec2.y;
        tVec32.z = 0;
        tVec32 = CorrectSpawnLocation(tVec32);

        tVec2.x = tVec32.x;
        tVec2.y = tVec32.y;
    }


    public void SpawnCarrierGroup()
    {
        SetRandomSpawnPointAtVec2();

        for (int i = 0; i < GDM.CurrentCarrierGroupSize; i++)
        {
            groupMemberSpawnPoint.x = tVec2.x;
            // Members are stacked downward in a column spaced by a fraction of the screen
            // diagonal. Each one is clamped again in SpawnCarrier, which can pull the column out
            // of line.
            groupMemberSpawnPoint.y = tVec2.y - (i * GroupSeparationInDiags * CameraFollow2D.ScreenDiagInWorld);
            groupMemberSpawnPoint.z = 0;

            //Now spawn in a carrier (this is the one used to create hte group.
            SpawnCarrier(groupMemberSpawnPoint);

        }
    }

    public void SpawnSmallGunGroup()
    {
        SetRandomSpawnPointAtVec2();

        for (int i = 0; i < GDM.CurrentGunShipGroupSize; i++)
        {
            groupMemberSpawnPoint.x = tVec2.x;
            groupMemberSpawnPoint.y = tVec2.y - (i * GroupSeparationInDiags * CameraFollow2D.ScreenDiagInWorld);
            groupMemberSpawnPoint.z = 0;

            //Now spawn in a gunship
            SpawnSmallGunShip(groupMemberSpawnPoint);

        }
    }

    public void SpawnInterceptorGroup()
    {
        SetRandomSpawnPointAtVec2();

        for (int i = 0; i < GDM.CurrentInterceptorGroupSize; i++)
        {
            groupMemberSpawnPoint.x = tVec2.x;
            groupMemberSpawnPoint.y = tVec2.y - (i * GroupSeparationInDiags * CameraFollow2D.ScreenDiagInWorld);
            groupMemberSpawnPoint.z = 0;

            //Now spawn in an interceptor
            SpawnInterceptorShip(groupMemberSpawnPoint);

        }
    }




    public void SpawnCarrier(Vector3 location)
    {
        //Spawn in a carrier at the specifiec location (overwritten to stay on screen)
        //Spawn in carrier at Vector spawn with the neceserry number of escorts (as per the difficulty)

        lastSpawnObj2 = carrierPool.FastInstantiate(CorrectSpawnLocation(location), Quaternion.Euler(0, 0, -90), null);

        //Then get behaviour
        CarrierBehaviour cbs = lastSpawnObj2.GetComponent<CarrierBehaviour>();

        //Initiate the carrier behaviour script, beofre the escorts
        cbs.Init();

        //Get the escorts
        for (int i = 0; i < GDM.CurrentShieldShipsGroupToSpawn; i++)
        {
            // The escort count is not capped by ShieldShipEscortPositions, so escort slots must
            // number at least MaxShieldShipsGroupToSpawn.
            lastSpawnObj = shieldShipPool.FastInstantiate(cbs.ShieldShipEscortPositions[i].position, Quaternion.Euler(0, 0, -90), null);
            lastSpawnObj.GetComponent<ShieldShipBehaviour>().Init(cbs.ShieldShipEscortPositions[i], lastSpawnObj2.GetComponent<HealthManager>(),
                lastSpawnObj2.GetComponent<ShipMovementBehaviour>());
        }




    }

    public void SpawnSmallGunShip(Vector3 location)
    {
        lastSpawnObj2 = smallGunShipPool.FastInstantiate(CorrectSpawnLocation(location), Quaternion.Euler(0, 0, -90), null);
        GunShipBehaviour smallgshp = lastSpawnObj2.GetComponent<GunShipBehaviour>();

        smallgshp.Init();

        //Get the escorts
        for (int i = 0; i < GDM.CurrentShieldShipsGroupToSpawn; i++)
        {
            lastSpawnObj = shieldShipPool.FastInstantiate(smallgshp.ShieldShipEscortPositions[i].position, Quaternion.Euler(0, 0, -90), null);
            lastSpawnObj.GetComponent<ShieldShipBehaviour>().Init(smallgshp.ShieldShipEscortPositions[i],
                lastSpawnObj2.GetComponent<HealthManager>(), lastSpawnObj2.GetComponent<ShipMovementBehaviour>());
        }
    }

    public void SpawnInterceptorShip(Vector3 location)
    {
        lastSpawnObj = interceptorPool.FastInstantiate(CorrectSpawnLocation(location), Quaternion.Euler(0, 0, -90), null);
        lastSpawnObj.GetComponent<InterceptorBehaviour>().Init();
    }

    #endregion

    #region Score and Multipliers

    public void AddScoreAtLocation(int score, Vector3 position)
    {

        if (GameRunning)
        {
            // The score is multiplied before display, total and timer use, so all three see the
            // multiplied value.
            score *= Multiplier;


            //Insatntiate the text class, pass it the parameters and call function to run
            lastSpawnUI = floatingBattleTextPool.FastInstantiate(position, Quaternion.identity, null);
            lastSpawnUI.GetComponent<FloatingBattleTextBehaviour>().SpawnBattleText(position, score, FloatingBattleTextDisplayTime,
                FloatingBattleTextBehaviour.BaseFontSize + 2*Multiplier);





            PlayerScore += score;
            UIM.UpdateScoreText(PlayerScore);

            //Sound
            pitch = 0.75f + (0.5f/MultiplierKillRequirements.Length)*(Multiplier - 1f);
            Sm.PlayDingAtPitch(pitch);

            AddMultiplierKill();



            //DecreaseDifficulty Time (multiplied based otn the score multiplier)
            GTM.DecreaseDifficultyTimerBecauseOfKill(Multiplier);


        }


    }

    public void AddMultiplierKill()
    {

        MultiplierKillProgress++;
        // MultiplierKillRequirements is indexed by Multiplier and the multiplier is capped at
        // Length - 1, so the index stays in range. Progress is not reset when the multiplier
        // rises.
        if (MultiplierKillProgress > MultiplierKillRequirements[Multiplier])
        {
            Multiplier = Mathf.Min(Multiplier + 1, (MultiplierKillRequirements.Length - 1));
            UIM.UpdateMultiplierText(Multiplier);
        }

    }

    public void ResetMultiplier()
    {
        if (Multiplier > 1)
        {
            Multiplier = 1;
            // Progress is set to the requirement at index 0 rather than cleared to zero.
            MultiplierKillProgress = MultiplierKillRequirements[Multiplier - 1];
            UIM.UpdateMultiplierText(Multiplier);
        }
    }

    #endregion

    #region Helper Methods

    private int GetNumberOfCapitalShipsAroundPlayer()
    {
        // Overlap circle with capital ship mask at center of player, with radius = ScreenDiagInWorld * the smaller spawn distance
        // Get number of capital ships and return, later use this to spawn more

        searchRadius = Mathf.Min(GDM.CurrentSpawnDistFromPlayerInScreenDiags, MinSpawnDistFromPlayerInScreenDiags) * CameraFollow2D.ScreenDiagInWorld;
        return Physics2D.OverlapCircleNonAlloc(PlayerTransform.position, searchRadius, capitalShipNeighbours, capitalShipMask);
    }



    //Used w/ group spawning. returns a corrected spawn vector3
    public Vector3 CorrectSpawnLocation(Vector3 posIn)
    {
        //This function ensure the enemies are spawned some amount outside the screen, but near enough to still be visible
        posOut.x = posIn.x;
        posOut.y = posIn.y;
        posOut.z = posIn.z;

        posOutTemp.x = posOut.x - PlayerTransform.position.x;
        posOutTemp.y = posOut.y - PlayerTransform.position.y;

        maxSpawnDist = GDM.CurrentSpawnDistFromPlayerInScreenDiags * CameraFollow2D.ScreenDiagInWorld;
        minSpawnDistFromPlayer = MinSpawnDistFromPlayerInScreenDiags * CameraFollow2D.ScreenDiagInWorld;

        // The outer limit never falls below the inner one, so the ring never inverts.
        if (maxSpawnDist < minSpawnDistFromPlayer)
        {
            maxSpawnDist = minSpawnDistFromPlayer;
        }

        //Ensure spawn dist is no further than the max spawn distance
        if (posOutTemp.sqrMagnitude > (maxSpawnDist * maxSpawnDist))
        {
            spawnDist = maxSpawnDist;

            posOutTemp.Normalize();
            posOut.x = PlayerTransform.position.x + (posOutTemp.x * spawnDist);
            posOut.y = PlayerTransform.position.y + (posOutTemp.y * spawnDist);
        }

        posOutTemp.x = posOut.x - PlayerTransform.position.x;
        posOutTemp.y = posOut.y - PlayerTransform.position.y;

        //Compare squared distances
        if (posOutTemp.sqrMagnitude < (minSpawnDistFromPlayer * minSpawnDistFromPlayer))
        {
            spawnDist = minSpawnDistFromPlayer;

            // A point exactly on the player normalises to zero and stays on the player.
            posOutTemp.Normalize();
            posOut.x = PlayerTransform.position.x + (posOutTemp.x * spawnDist);
            posOut.y = PlayerTransform.position.y + (posOutTemp.y * spawnDist);

        }

     

        return posOut;
    }




    private void LoadGameData()
    {
        if (SaveGameSystem.DoesSaveGameExist("saveData"))
        {
            // The "as" cast yields null if the stored object is another type, and later GameData
            // access would then fail.
            GameData = SaveGameSystem.LoadGame("saveData") as Cycle28SaveData;
        }
        else
        {
            GameData = new Cycle28SaveData();
        }
    }

    private void SaveGameData()
    {
        // The pause menu saves the upgrade slots as they change, so those are kept from the file.
        if (SaveGameSystem.LoadGame("saveData") is Cycle28SaveData saved)
        {
            GameData.Upgrade1 = saved.Upgrade1;
            GameData.Upgrade2 = saved.Upgrade2;
        }
        SaveGameSystem.SaveGame(GameData, "saveData");
    }



    #endregion
}

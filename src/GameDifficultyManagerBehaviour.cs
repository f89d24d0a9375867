/*
 * Keeps the enemy spawn settings, which grow with difficulty level and with elapsed game time.
 * Start sets level 1 and copies each Start value into its Current field. Each IncreaseDifficulty
 * call raises the level, adds one to the capital ship target, and steps each group value whose
 * frequency divides the new level, never past its Max. Every physics step, the spawn point and
 * spawn distance are interpolated from GameTimeManager.TimeLeftDecimal, not from the level. Other
 * code reads only the Current fields.
 */
using UnityEngine;

public class GameDifficultyManagerBehaviour : MonoBehaviour
{
    //Enemy Generation
    public Transform InitialEnemySpawnLocation;
    public Vector2 CurrentEnemySpawnLocation;
    public float InitialSpawnDistFromPlayerInScreenDiags;
    public float FinalSpawnDistFromPlayerInScreenDiags;

    //Starting Number of Enemies
    public int StartNumberOfCapitalShips;
    public int MaxNumberOfCapitalShips;

    //Numbers per group
    public int StartCarrierGroupSize;
    public int MaxCarrierGroupSize;
    /// <summary>
    /// Must be non-zero, like every Freq field. IncreaseDifficulty uses it as the divisor in
    /// DifficultyLevel %, and integer modulo by zero throws.
    /// </summary>
    public int FreqCarrierGroupSizeUpdate; //Every this number of difficulty updates

    public int StartGunShipGroupSize;
    public int MaxGunShipGroupSize;
    public int FreqGunShipGroupSizeUpdate;

    public int StartInterceptorGroupSize;
    public int MaxInterceptorGroupSize;
    public int FreqInterceptorGroupSizeUpdate;

    //How many at once should spwn
    public int StartCarrierGroupToSpawn;
    public int MaxCarrierGroupToSpawn;
    public int FreqCarrierGroupToSpawnUpdate;

    public int StartGunShipGroupToSpawn;
    public int MaxGunShipGroupToSpawn;
    public int FreqGunShipGroupToSpawnUpdate;

    public int StartInterceptorGroupToSpawn;
    public int MaxInterceptorGroupToSpawn;
    public int FreqInterceptorGroupToSpawnUpdate;

    //How many of each escort to spawn

    public int StartShieldShipsGroupToSpawn;
    public int MaxShieldShipsGroupToSpawn;
    public int FreqShieldShipsGroupToSpawnUpdate;



    //Current Status
    public int DifficultyLevel;
    public float CurrentSpawnDistFromPlayerInScreenDiags;

    public int CurrentTargetNoCapitalShips;

    public int CurrentCarrierGroupSize;
    public int CurrentGunShipGroupSize;
    public int CurrentInterceptorGroupSize;

    public int CurrentCarrierGroupToSpawn;
    public int CurrentGunShipGroupToSpawn;
    public int CurrentInterceptorGroupToSpawn;

    public int CurrentShieldShipsGroupToSpawn;

    private Transform playerTransform;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named PlayerShip in the scene. Otherwise Find returns null and
        // GetComponent throws.
        playerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();

        DifficultyLevel = 1;

        CurrentSpawnDistFromPlayerInScreenDiags = InitialSpawnDistFromPlayerInScreenDiags;
        CurrentTargetNoCapitalShips = StartNumberOfCapitalShips;

        CurrentCarrierGroupSize = StartCarrierGroupSize;
        CurrentGunShipGroupSize = StartGunShipGroupSize;
        CurrentInterceptorGroupSize = StartInterceptorGroupSize;

        CurrentCarrierGroupToSpawn = StartCarrierGroupToSpawn;
        CurrentGunShipGroupToSpawn = StartGunShipGroupToSpawn;
        CurrentInterceptorGroupToSpawn = StartInterceptorGroupToSpawn;

        CurrentShieldShipsGroupToSpawn = StartShieldShipsGroupToSpawn;

        // Both derived values are set here so they already hold before the first FixedUpdate runs.
        UpdateEnemySpawnLocation();
        UpdateSpawnDistance();
    }

    public void IncreaseDifficulty()
    {
        DifficultyLevel++;

        CurrentTargetNoCapitalShips++;
        // The target is capped at the maximum. With target 4 and max 5, one call gives 5, and
        // later calls stay at 5. A start value above Max drops to Max on the first call.
        CurrentTargetNoCapitalShips = Mathf.Min(CurrentTargetNoCapitalShips, MaxNumberOfCapitalShips);

        // The level starts at 1, so the first call tests level 2. With a frequency of 3, the size
        // grows when the level reaches 3, 6, 9 and so on.
        if (DifficultyLevel % FreqCarrierGroupSizeUpdate == 0)
        {
            CurrentCarrierGroupSize++;
            CurrentCarrierGroupSize = Mathf.Min(CurrentCarrierGroupSize, MaxCarrierGroupSize);
        }

        if (DifficultyLevel % FreqGunShipGroupSizeUpdate == 0)
        {
            CurrentGunShipGroupSize++;
            CurrentGunShipGroupSize = Mathf.Min(CurrentGunShipGroupSize, MaxGunShipGroupSize);
        }

        if (DifficultyLevel % FreqInterceptorGroupSizeUpdate == 0)
        {
            CurrentInterceptorGroupSize++;
            CurrentInterceptorGroupSize = Mathf.Min(CurrentInterceptorGroupSize, MaxInterceptorGroupSize);
        }



        if (DifficultyLevel % FreqCarrierGroupToSpawnUpdate == 0)
        {
            CurrentCarrierGroupToSpawn++;
            CurrentCarrierGroupToSpawn = Mathf.Min(CurrentCarrierGroupToSpawn, MaxCarrierGroupToSpawn);
        }

        if (DifficultyLevel % FreqGunShipGroupToSpawnUpdate == 0)
        {
            CurrentGunShipGroupToSpawn++;
            CurrentGunShipGroupToSpawn = Mathf.Min(CurrentGunShipGroupToSpawn, MaxGunShipGroupToSpawn);
        }

        if (DifficultyLevel % FreqInterceptorGroupToSpawnUpdate == 0)
        {
            CurrentInterceptorGroupToSpawn++;
            CurrentInterceptorGroupToSpawn = Mathf.Min(CurrentInterceptorGroupToSpawn, MaxInterceptorGroupToSpawn);
        }


        if (DifficultyLevel % FreqShieldShipsGroupToSpawnUpdate == 0)
        {
            CurrentShieldShipsGroupToSpawn++;
            CurrentShieldShipsGroupToSpawn = Mathf.Min(CurrentShieldShipsGroupToSpawn, MaxShieldShipsGroupToSpawn);
        }
    }

    private void FixedUpdate()
    {
        //Every physics step it updates where enemies are spawned, and how far away
        UpdateEnemySpawnLocation();
        UpdateSpawnDistance();

    }


    #region Helper Methods

    private void UpdateEnemySpawnLocation()
    {
        // The Vector3 positions are converted to Vector2, which drops z. Vector2.Lerp clamps t to
        // 0..1. For example, TimeLeftDecimal 0.25 gives t = 0.75, which puts the point 75% of the
        // way from the initial location to the player.
        CurrentEnemySpawnLocation =
            Vector2.Lerp(InitialEnemySpawnLocation.position, playerTransform.position, 1 - GameTimeManager.TimeLeftDecimal);
    }

    /// <summary>
    /// Mathf.Lerp also clamps t. With initial 2, final 1 and TimeLeftDecimal 0.5, the distance is
    /// 1.5. Once TimeLeftDecimal reaches 0 or below, the distance holds at the final value.
    /// </summary>
    private void UpdateSpawnDistance()
    {
        //Caps out when the time is up
        CurrentSpawnDistFromPlayerInScreenDiags =
            Mathf.Lerp(InitialSpawnDistFromPlayerInScreenDiags, FinalSpawnDistFromPlayerInScreenDiags, 1 - GameTimeManager.TimeLeftDecimal);
    }

    #endregion
}

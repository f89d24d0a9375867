using UnityEngine;

// spawns the bosses for the GameTimeManager at the GameManager's corrected spawn location

public class BossManagerBehaviour : MonoBehaviour
{
    [Tooltip("The regular bosses in the order they spawn, one entry for every boss of a cycle")]
    public BossType[] BossToSpawn;

    //Convoy: A Chain Of Segments That Grows With The Difficulty Level

    public GameObject ConvoyPrefab;
    public int ConvoyPoolNum;
    public int ConvoyBaseLength;
    public float ConvoyLengthPerLevel;
    public int ConvoyMaxLength;
    public float ConvoyBaseTurrets;
    public float ConvoyTurretsPerLevel;
    public float ConvoyMaxTurrets;

    //Laser Trench: A Chain Of Fixed Length With All Turrets

    public GameObject LaserTrenchPrefab;
    public int LaserTrenchPoolNum;
    public int LaserTrenchLength;

    //The Other Bosses

    public GameObject LaserArmBossPrefab;
    public int LaserArmBossPoolNum;
    public GameObject GunShipBossPrefab;
    public int GunShipBossPoolNum;
    public GameObject DarkOliviaPrefab;
    public int DarkOliviaPoolNum;

    private GameManager Gm;

    private FastPool convoyPool;
    private FastPool laserTrenchPool;
    private FastPool laserArmBossPool;
    private FastPool gunShipBossPool;
    private FastPool darkOliviaPool;

    private GameObject lastSpawnObj;
    private TrainElementBehaviour lastElement;
    private TrainElementBehaviour leader;
    private Transform nextSpawnTr;
    private Vector3 spawnPosition;
    private Quaternion spawnRotation;

    private void Start()
    {
        Gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        convoyPool = FastPoolManager.GetPool(ConvoyPoolNum, ConvoyPrefab, true);
        laserTrenchPool = FastPoolManager.GetPool(LaserTrenchPoolNum, LaserTrenchPrefab, true);
        laserArmBossPool = FastPoolManager.GetPool(LaserArmBossPoolNum, LaserArmBossPrefab, true);
        gunShipBossPool = FastPoolManager.GetPool(GunShipBossPoolNum, GunShipBossPrefab, true);
        darkOliviaPool = FastPoolManager.GetPool(DarkOliviaPoolNum, DarkOliviaPrefab, true);
    }

    public void SpawnConvoy(int difficultyLevel)
    {
        // Level 1 gives the base values; each level above adds its step, up to the cap.
        int length = Mathf.Min(ConvoyBaseLength + Mathf.FloorToInt(ConvoyLengthPerLevel * (difficultyLevel - 1)), ConvoyMaxLength);
        float turrets = Mathf.Min(ConvoyBaseTurrets + ConvoyTurretsPerLevel * (difficultyLevel - 1), ConvoyMaxTurrets);

        SpawnTrain(convoyPool, length, turrets);
    }

    public void SpawnLaserTrenchBoss()
    {
        //Every Turret Slot Is Enabled

        SpawnTrain(laserTrenchPool, LaserTrenchLength, Mathf.Infinity);
    }

    public void SpawnLaserArmBoss()
    {
        SetSpawnLocation();
        lastSpawnObj = laserArmBossPool.FastInstantiate(spawnPosition, spawnRotation, null);
        lastSpawnObj.GetComponent<LaserArmBossBehaviour>().Init();
    }

    public void SpawnGunShipBoss()
    {
        SetSpawnLocation();
        lastSpawnObj = gunShipBossPool.FastInstantiate(spawnPosition, spawnRotation, null);
        lastSpawnObj.GetComponent<GunShipBossBehaviour>().Init();
    }

    public void SpawnDarkOlivia()
    {
        SetSpawnLocation();
        lastSpawnObj = darkOliviaPool.FastInstantiate(spawnPosition, spawnRotation, null);
        lastSpawnObj.GetComponent<DarkOliviaBehaviour>().Init();
    }

    //Spawns A Chain Of Segments, Each Following The One Before

    private void SpawnTrain(FastPool pool, int length, float numberOfTurrets)
    {
        SetSpawnLocation();
        leader = null;

        for (int i = 0; i < length; i++)
        {
            lastSpawnObj = pool.FastInstantiate(spawnPosition, spawnRotation, null);
            lastElement = lastSpawnObj.GetComponent<TrainElementBehaviour>();

            // Init returns the point behind the segment, where the next one spawns.
            nextSpawnTr = lastElement.Init(numberOfTurrets, leader);
            spawnPosition = nextSpawnTr.position;
            spawnRotation = nextSpawnTr.rotation;

            leader = lastElement;
        }
    }

    private void SetSpawnLocation()
    {
        spawnPosition = Gm.CorrectSpawnLocation(Gm.GDM.CurrentEnemySpawnLocation);
        // Same heading as the GameManager's capital ship spawns.
        spawnRotation = Quaternion.Euler(0, 0, -90);
    }
}

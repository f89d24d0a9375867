using UnityEngine;

public class DarkOliviaBehaviour : MonoBehaviour
{
    //Time To Target Determines How Often We Update To Our Targets Position
    public static float MaxTargetUpdateFrequency = 0.5f;
    public static float TargetUpdateFrequencyDecreaseRate = 0.1f;
    public static bool KilledByPlayer;

    //Public Serializable Fields

    //Gun Stuff

    public float FireFieldOfView;
    public float FireRange;

    //Drone Spawning

    public float DroneSpawnDelay;

    //Components

    public SpriteRenderer EngineExhaust;
    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;
    public HealthManager Hm;
    public GunBehaviour Gb;

    //Drone Stuff
    public Transform DroneLaunchLocation;

    public GameObject AIDronePrefab;
    public int AIDronePoolNumber;
    private FastPool dronePool;
    public int DroneHostileMask;

    //Temporary Death Stuffs

    public Transform[] ExplosionPoints;

    //Pool Stuff

    public GameObject MyPrefab;
    public int MyPoolNum;

    //Player Stuff

    public Transform PlayerTransform;
    public ShipMovementBehaviour PlayerShipMovement;

    //EffectsManager

    private EffectsManager Em;

    //ScoreBehaviour

    private ScoreBehaviour Sb;

    //Local Stuff
    //Pool To Get Ships From

    private FastPool myPool;

    //Last Drone

    private float nextDrone;
    private GameObject lastDroneObj;

    //TempVectors

    private Vector2 tVec2;

    //Guns Shit

    private float gunRange;

    //Normally Just A Temporary Float, But This One Is Used To Calculate Lead At All

    private float tFloat;

    //Shooting Stuff

    private Vector2 targetLocation;
    private float newRotation;
    private float sqrDistanceToHostile;
    private float angleToTarget;

    //Last Position And Velocity Of The Hostile Ship

    private Vector2 lastHostilePosition;
    private Vector2 lastHostileVelocity;

    //Time To Target Tracking Time As Opposed To Aiming Time

    private float timeToTargetUpdate;
    private float lastTargetUpdate;

    //Initialisation
    /// <summary>
    /// Starting Point For The Unity Game Engine
    /// </summary>
    void Start()
    {
        // Static flag, reset each time any instance starts, and set true only by a player kill.
        KilledByPlayer = false;

        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();

        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
        PlayerShipMovement = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();

        Sb = gameObject.GetComponent<ScoreBehaviour>();

        myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);

        DroneHostileMask = LayerMask.GetMask("PlayerShips");
        dronePool = FastPoolManager.GetPool(AIDronePoolNumber, AIDronePrefab, true);

        // First drone spawns one full delay after start, not immediately.
        nextDrone = DroneSpawnDelay;
    }

    /// <summary>
    /// Initialises The Ship
    /// </summary>
    public void Init()
    {
        //If There's No PlayerShip, We Should Probably Just Call Start, If Some Really Botched Shit Happens
        if (!PlayerShipMovement)
        {
            // Fallback to resolve the player references if Init runs before Start.
            Start();
        }

        //Life Support

        Sm.AmBoosting = PlayerShipMovement.AmBoosting;
        EngineExhaust.enabled = Sm.AmBoosting;
        Hm.ResetHealth();
        Gb.Init();
        gunRange = Gb.Range;

        //Set The Time Taken To Update Targets

        timeToTargetUpdate = MaxTargetUpdateFrequency;
    }

    /// <summary>
    /// Do Points Kill
    /// </summary>
    public void KillWithPoints()
    {
        KilledByPlayer = true;

        if (Sb)
        {
            Sb.ScoreKill();
        }

        //Disable Exhaust

        EngineExhaust.enabled = false;

        //Big Explosion

        Em.SetOffManyExplosions(ExplosionPoints);

        //Return To Pool

        myPool.FastDestroy(gameObject);
    }
    /// <summary>
    /// Occurs each FixedUpdate call
    /// </summary>
    private void FixedUpdate()
    {
        //Checks Self First

        if (Hm.CurrentHealth <= 0)
        {
            KillWithPoints();
        }

        //Check BoosterStatus

        if (Sm.AmBoosting != PlayerShipMovement.AmBoosting)
        {
            Sm.AmBoosting = PlayerShipMovement.AmBoosting;
            EngineExhaust.enabled = Sm.AmBoosting;
        }

        //Launch Drone If The Required Delay Has Passed

        nextDrone -= Time.fixedDeltaTime;

        if (nextDrone < 0)
        {
            nextDrone = DroneSpawnDelay;
            // The timer resets even when the drone cap blocks a spawn, so the next try is one full
            // delay later.
            if (DroneBehaviour.Population < DroneBehaviour.MaxDronePopulation)
            {
                SpawnDrone();
            }
        }

        //Decrease Time To Target

        timeToTargetUpdate -= Time.fixedDeltaTime;

        //Check If We Can Update To Target
        if (timeToTargetUpdate < 0)
        {
            // The player position is only sampled periodically, so aim lags behind the true
            // position between samples.
            UpdateTargetPositionAndVelocity();
        }

        //Update Distance To Target
        UpdateSqrDistToHostile();

        //Determine Whether Target Can Be Shot
        Gb.Firing = false;

        // Firing is cleared first and set only when both range and view hold in this same step.
        if ((IsTargetInRange() && IsTargetInView()) == true)
        {
            Gb.Firing = true;
        }

        //Calulate The LeadLocation

        CalculateTargetLead();

        //Rotate To Target
        RotateToTarget(Time.fixedDeltaTime);
    }

    /// <summary>
    /// Sound is played in Update because FireFrame is read per rendered frame.
    /// </summary>
    private void Update()
    {
        //Check If We Should Play Bullet Sound

        if (Gb.FireFrame)
        {
            Em.Sm.PlayMediumLaser(Tr.position);
        }
    }

    /// <summary>
    /// Updates The Target
    /// </summary>
    private void UpdateTargetPositionAndVelocity()
    {
        lastHostilePosition.x = PlayerTransform.position.x;
        lastHostilePosition.y = PlayerTransform.position.y;

        //Multiply Player's Velocity By His Boost Speed To Get True Velocity

        lastHostileVelocity.x = PlayerShipMovement.Velocity.x * PlayerShipMovement.BoostSpeed;
        lastHostileVelocity.y = PlayerShipMovement.Velocity.y * PlayerShipMovement.BoostSpeed;

        //Update Time Since The Player Was Last Checked And When To Next Check

        timeToTargetUpdate = lastTargetUpdate;
        lastTargetUpdate -= TargetUpdateFrequencyDecreaseRate;

        if (lastTargetUpdate < 0)
        {
            lastTargetUpdate = MaxTargetUpdateFrequency;
        }
    }
    /// <summary>
    /// Updates The Distance To Target
    /// </summary>
    public void UpdateSqrDistToHostile()
    {
        //Update The Distance

        tVec2.x = Tr.position.x - PlayerTransform.position.x;
        tVec2.y = Tr.position.y - PlayerTransform.position.y;
        sqrDistanceToHostile = Vector2.SqrMagnitude(tVec2);
    }

    //Calculates Where The Target Will Be When The Projectile Reaches It To Optimise Accuracy

    public void CalculateTargetLead()
    {
        // Flight time of a projectile over the current distance, used to lead the last sampled
        // velocity.
        tFloat = Mathf.Sqrt(sqrDistanceToHostile) / Gb.ProjectileSpeed;

        // Leads from the stored snapshot, not the live player position.
        targetLocation.x = lastHostilePosition.x + tFloat * lastHostileVelocity.x;
        targetLocation.y = lastHostilePosition.y + tFloat * lastHostileVelocity.y;
    }
    /// <summary>
    /// Rotates To The Target
    /// </summary>
    public void RotateToTarget(float dt)
    {
        //First Let's Calculate The Rotation

        newRotation = HelperFunctions.RotationToTarget(targetLocation, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);

        //Rotate To That Angle

        Sm.RotateTo(newRotation);
    }

    /// <summary>
    /// Spawns A Drone
    /// </summary>
    public void SpawnDrone()
    {
        //Spawn Drone

        lastDroneObj = dronePool.FastInstantiate(DroneLaunchLocation.position, Tr.rotation, null);

        //Initiate Drone

        lastDroneObj.GetComponent<DroneBehaviour>().Init(gameObject, DroneHostileMask);

        //Set Velocity

        lastDroneObj.GetComponent<ShipMovementBehaviour>().SetVelocity(Sm.Velocity);
    }

    //Checks If It Should Be Firing At The Target

    public bool IsTargetInView()
    {
        //Update The Distance

        tVec2.x = PlayerTransform.position.x - Tr.position.x;
        tVec2.y = PlayerTransform.position.y - Tr.position.y;

        angleToTarget = Vector2.Angle(Tr.up, tVec2);

        // FireFieldOfView is compared against the unsigned angle from the ship's up axis, in
        // degrees.
        if (angleToTarget < FireFieldOfView)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks If It Should Be Attacking The Target
    /// </summary>
    public bool IsTargetInRange()
    {
        // FireRange scales gun range, so both are squared to compare with the squared distance;
        // e.g. range 10 and factor 0.8 fire within 8 units.
        if (sqrDistanceToHostile < (gunRange * gunRange) * (FireRange * FireRange))
        {
            return true;
        }

        return false;
    }
}

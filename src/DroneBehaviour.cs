using UnityEngine;

public class DroneBehaviour : MonoBehaviour
{
    //The Target Distance When Engaging Is FractionRangeToTarget Multiplied By The Drone's Gun Range

    public static float FractionRangeToTarget = 0.1f;

    /// <summary>
    /// Shared counter across all drones; Init adds one and each kill path subtracts one, so every
    /// pooled drone must leave through Kill or KillNoPoints.
    /// </summary>
    public static int Population;
    public static int MaxDronePopulation = 100;
    public static int MaxDronePopulationPassive = 10;

    public static float TimeBetweenUpdateStates = 0.1f;
    public static float OutOfCameraKillTime = 30f;

    //Flocking Formula Variables

    public static float Allignment = 5;
    public static float Cohesion = 10;
    public static float Separation = 2;

    //Maximum Distance The Drone Can Be From It's Home Before It Breaks And Seeks Home

    public static float SeekHomeDistance = 20;

    //Failsafe Kill Zone In Case Other Method Of Firing Fails

    public static float KillZoneDeg = 10;

    //The Home Transform And GameObject To Be Set On Initialisation

    public Transform HomeTransform;
    public GameObject HomeGameObject;

    // Components

    public Transform Tr;
    public Rigidbody2D Rb;
    public FlockingBehaviour Fb;
    public GameObject MyDronePrefab;
    public HealthManager Hm;
    public GunBehaviour Gb;
    public ShipMovementBehaviour Sm;

    //The Pool Number That This Drone Belongs To

    public int PoolNum;

    //All Surrounding Neighbours To Self

    private Collider2D[] allNeighbours;

    //Int To Hold The Last Number Of Neighbours Found

    private int numberOfNeighbours;
    private int maxNeighbours = 10;

    //Temporary Variables Used To Calculate The Rotate To Target Function

    private float newRotation;      //Rotation To Turn To In FixedUpdate

    //Pool To Get Ships From

    private FastPool myPool;

    //This Is The TargetLocation Determined In FixedUpdate And Given Along To RotateToEnemy

    public Vector2 TargetLocation = new Vector2();

    //Variables For Checking State And CheckForThreat States

    public DroneState MyState;
    public GameObject HostileTargetGO;
    public Transform HostileTargetTr;
    public ShipMovementBehaviour HostileTargetSm;
    public int HostileLayerMask;

    //Gun. Determines Range And Kill Zone

    private float gunRange;
    private float angleToTarget;

    //Distance To The Hostile

    private float distToHostile;

    //Temporary Vectors

    private Vector2 tVec2 = new Vector2();

    //Effects Handler

    private EffectsManager Em;

    //ScoreBehaviour

    private ScoreBehaviour Sb;

    //The WorldSpace Distance From The Target To Engage

    private float distToTarget;

    //A Random Number To Use With Perlin Noise

    private float rNum;
    private float offset;

    //The Time Of The Last State Update

    private float lastStateUpdate;

    //The Sprite Renderer To Check Whether It Is Off Camera Or Not

    private SpriteRenderer mySprite;
    private float timeSinceRender;

    //Initialisation

    /// <summary>
    /// Starting Point For The Unity Game Engine
    /// </summary>
    void Start()
    {
        myPool = FastPoolManager.GetPool(PoolNum, MyDronePrefab, true);
        // Flocks only with objects on the drone's own layer.
        Fb.SetUpFlocking(1 << gameObject.layer, Allignment, Cohesion, Separation);
        // Neighbour buffer is fixed at maxNeighbours; any overlaps beyond that are not returned.
        allNeighbours = new Collider2D[maxNeighbours];
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();

        Sb = gameObject.GetComponent<ScoreBehaviour>();

        lastStateUpdate = 0;

        mySprite = gameObject.GetComponentInChildren<SpriteRenderer>();
        timeSinceRender = 0;
    }

    /// <summary>
    /// Initialises The Drone Swarm Pool
    /// </summary>
    public void Init(GameObject droneShipObj, int hostileLayerMask)
    {
        //Increment Population

        Population++;

        //Initialise Home

        HomeGameObject = droneShipObj;
        HomeTransform = HomeGameObject.transform;

        //Initialise Hostile Tag

        HostileLayerMask = hostileLayerMask;

        //Set State To NoThreat

        MyState = DroneState.NoThreat;

        //Reset Health

        Hm.ResetHealth();

        //Initialise Weapon

        Gb.Init();

        //Assign Range Local To This Class

        gunRange = Gb.Range;

        //Add Boost To Follow Leader

        Sm.AmBoosting = true;

        Sm.SetVelocityFullSpeed();

        // Engagement offset distance, e.g. 0.1 times a gun range of 30 gives 3.
        distToTarget = FractionRangeToTarget * Gb.Range;

        // Restarts the Perlin noise sample path for each reuse from the pool.
        rNum = 0;

        //Reset Off Camera Timer

        timeSinceRender = 0;
    }

    //Used Mainly In State Switch Statements

    /// <summary>
    /// Distance To Home
    /// </summary>
    public float SqrDistToHome()
    {
        tVec2.x = Rb.position.x - HomeTransform.position.x;
        tVec2.y = Rb.position.y - HomeTransform.position.y;

        return Vector2.SqrMagnitude(tVec2);
    }

    /// <summary>
    /// Distance To Hostile
    /// </summary>
    public float SqrDistToHostile()
    {
        tVec2.x = Rb.position.x - HostileTargetTr.position.x;
        tVec2.y = Rb.position.y - HostileTargetTr.position.y;

        return Vector2.SqrMagnitude(tVec2);
    }

    /// <summary>
    /// Checks For Hostile Targets
    /// </summary>
    public bool CheckForHostiles()
    {
        // Hostile search radius reuses SeekHomeDistance, so engage and leash radius stay the same.
        numberOfNeighbours = Physics2D.OverlapCircleNonAlloc(Tr.position, SeekHomeDistance, allNeighbours, HostileLayerMask);
        if (numberOfNeighbours > 0)
        {
            // Picks a random hostile among those found, so several drones spread over targets.
            HostileTargetGO = allNeighbours[Random.Range(0, numberOfNeighbours)].gameObject;
            HostileTargetTr = HostileTargetGO.transform;
            HostileTargetSm = HostileTargetGO.GetComponent<ShipMovementBehaviour>();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks If The Drone Can Fire
    /// </summary>
    public bool CanFire()
    {
        tVec2.x = HostileTargetTr.position.x - Rb.position.x;
        tVec2.y = HostileTargetTr.position.y - Rb.position.y;

        angleToTarget = Vector2.Angle(Tr.up, tVec2);

        if (angleToTarget < KillZoneDeg)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Calculates The State Of The Drone
    /// </summary>
    public void UpdateState()
    {
        //Set The State To Be No Threat First

        MyState = DroneState.NoThreat;

        //Check If Has Threat Engaged Or Home Is Gone

        if ((HostileTargetGO && HostileTargetGO.activeSelf))
        {
            distToHostile = SqrDistToHostile();

            if (distToHostile < SeekHomeDistance * SeekHomeDistance)
            {
                MyState = DroneState.EngageHostile;

                //We Also Need To Check If The Shooting Range Is Enough

                if (distToHostile < gunRange * gunRange)
                {
                    //Check If The Drone Can Fire
                    Gb.Firing = CanFire();
                }
                else
                {
                    Gb.Firing = false;
                }

                return;
            }
            }

        // Firing stops before retargeting so the drone never fires on a state with no checked
        // angle.
        Gb.Firing = false;

        //Second, Check For Hostiles

        if (CheckForHostiles())
        {
            MyState = DroneState.EngageHostile;

            return;
        }

        //Otherwise Check If Home Is That Far

        if (HomeGameObject && HomeGameObject.activeSelf)
        {
            if (SqrDistToHome() > SeekHomeDistance * SeekHomeDistance)
            {
                MyState = DroneState.SeekHome;
            }
        }
    }

    /// <summary>
    /// Called Once Per Physics Step
    /// </summary>
    public void FixedUpdate()
    {
        //Keep Track Of How Long It Has Been Rendered For

        if (mySprite.isVisible)
        {
            timeSinceRender = 0;
        }
        else
        {
            timeSinceRender += Time.fixedDeltaTime;

            // Drones off camera too long are removed without points to keep the population down.
            if (timeSinceRender > OutOfCameraKillTime)
            {
                KillNoPoints();
                return;
            }
        }

        //First Check Health
        if (Hm.CurrentHealth <= 0)
        {
            Kill();
        }

        // State is reevaluated only every TimeBetweenUpdateStates seconds; targets still update
        // each step.
        if (Time.time - lastStateUpdate > TimeBetweenUpdateStates)
        {
            UpdateState();
            lastStateUpdate = Time.time;
        }

        //Use Switch Statement To Determine Target

        switch (MyState)
        {
            case DroneState.NoThreat:
                {
                    CalculateTargetNoThreat();
                    break;
                }
            case DroneState.SeekHome:
                {
                    CalculateTargetSeekHome();
                    break;
                }
            case DroneState.EngageHostile:
                {
                    CalculateTargetEngageHostile(Time.fixedDeltaTime);
                    break;
                }
        }

        //Rotate To Target

        RotateToTarget(Time.fixedDeltaTime);
    }

    /// <summary>
    /// Occurs Once Per Frame
    /// </summary>
    public void Update()
    {
        //Check If This Gun Should Fire FireSFX

        if (Gb.FireFrame)
        {
            Em.Sm.PlaySmallLaser(Tr.position);
        }
    }

    /// <summary>
    /// Determines Target As Long As The State = EngageHostile
    /// </summary>
    public void CalculateTargetEngageHostile(float dt)
    {
        if (HostileTargetGO && HostileTargetGO.activeSelf)
        {
            rNum += dt;
            // Maps noise from 0..1 to -1..1, so the drone weaves ahead of and behind the target
            // along its velocity.
            offset = -1 + 2 * Mathf.PerlinNoise(0, rNum);

            //Set The TargetLocation

            TargetLocation.x = HostileTargetTr.position.x - HostileTargetSm.Velocity.x * (offset * distToTarget);
            TargetLocation.y = HostileTargetTr.position.y - HostileTargetSm.Velocity.y * (offset * distToTarget);
        }
    }

    /// <summary>
    /// Determines Target As Long As The State = SeekHome
    /// </summary>
    public void CalculateTargetSeekHome()
    {
        //Set The TargetLocation

        TargetLocation.x = HomeTransform.position.x;
        TargetLocation.y = HomeTransform.position.y;
    }

    /// <summary>
    /// Determines Target As Long As The State = NoThreat
    /// </summary>
    public void CalculateTargetNoThreat()
    {
        //Update Neighbours

        Fb.UpdateNeighbours();

        //Update FlockPoint

        Fb.UpdateFlockPoint();

        //Set The TargetLocation

        TargetLocation.x = Fb.FlockPoint.x;
        TargetLocation.y = Fb.FlockPoint.y;
    }

    /// <summary>
    /// Rotates To The Target
    /// </summary>
    public void RotateToTarget(float dt)
    {
        //First Let's Calculate The Rotation

        newRotation = HelperFunctions.RotationToTarget(TargetLocation, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);

        //Rotate To That Angle

        Sm.RotateTo(newRotation);
    }

    //Main RULES Methods

    /// <summary>
    /// Kills Drone Behaviour
    /// </summary>
    public void Kill()
    {
        //Return Points And Kill Self

        if (Sb)
        {
            Sb.ScoreKill();
        }

        //Animation And Sound Effects

        Em.SetOffSmallExplosion(Rb.position);

        //Done

        Population--;
        myPool.FastDestroy(gameObject);
    }

    public void KillNoPoints()
    {
        Population--;
        myPool.FastDestroy(gameObject);
    }
}

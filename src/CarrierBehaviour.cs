using UnityEngine;

public class CarrierBehaviour : CapitalShip
{
    //The Static NPC Counter

    public static int NumberAlive;
    public static int NumberKilled;

    public int NumberOfDronesPerLauncher;

    //The Recharge Time Of The Drones

    public float DroneRechargeTime;

    //The Distance At Which The Player Will Trigger The Drone Launch

    public float DroneTriggerDist;

    //The Distance At Which The Ship Engages The Hostile Player

    public float EngagePlayerDistance;

    //Components

    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;
    public HealthManager Hm;
    public TrailRenderer TrailRend;

    //Drone Launchers

    public AIDroneLauncherBehaviour[] DroneLaunchers;

    //\p The positions at which the shield ships escort positions are

    public Transform[] ShieldShipEscortPositions;

    //\p The Player's Transform

    public Transform PlayerTransform;
    public ShipMovementBehaviour PlayerShipMovement;

    //The Explosion Point

    public Transform[] ExplosionPoints;
    private EffectsManager Em;

    //The Next Time At Which A Drone Will Be Launched

    private float nextDroneLaunch;

    //Stuff For Controlling The Ship

    private float distToPlayer;
    private float newRotation;
    private Vector2 target;
    private float tFloat;

    //Bool for Telling The Ship That We Can Launch Drones

    public bool CanLaunchDrones = true;

    //Temporary Vectors

    private Vector2 tVec2;

    //Pool Stuff

    public GameObject MyPrefab;
    public int MyPoolNum;

    private FastPool myPool;

    //ScoreBehaviour

    private ScoreBehaviour Sb;

    private void Start()
    {
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();

        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
        PlayerShipMovement = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();

        myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);

        Sb = gameObject.GetComponent<ScoreBehaviour>();
    }

    /// <summary>
    /// Initialises The Drone Base
    /// </summary>
    public void Init()
    {
        TrailRend.Clear();

        // A negative value means the recharge countdown is already spent, so a fresh ship can
        // launch as soon as the player is in range.
        nextDroneLaunch = -1f;
        CanLaunchDrones = true;

        Sm.AmBoosting = true;
        Hm.ResetHealth();

        // Warp target is the spawn position, so a disengaged carrier heads back to where it
        // appeared.
        SetWarpTarget(Tr.position);

        // NumberAlive is decremented exactly once per exit, either in KillWithPoints or in
        // WarpOut, so each Init must be paired with one of them.
        NumberAlive++;
    }

    //Returns Points To The Player And Destroys The Ship

    public void KillWithPoints()
    {
        if (Sb)
        {
            Sb.ScoreKill();
        }

        Em.SetOffManyExplosions(ExplosionPoints);

        // Only a kill counts towards NumberKilled; warping out lowers NumberAlive alone.
        NumberAlive--;
        NumberKilled++;

        myPool.FastDestroy(gameObject);
    }

    /// <summary>
    /// When hte carrier warps out of the scene
    /// </summary>
    public void WarpOut()
    {
        NumberAlive--;
        myPool.FastDestroy(gameObject);
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        //Check Health First

        CheckHealth();

        // A carrier that CheckHealth killed is back in the pool, so it does not also warp out this step.
        if (Hm.CurrentHealth <= 0)
        {
            return;
        }

        //Check If We Should Warp

        if (CheckForWarp(Tr.position))
        {
            // WarpOut returns the object to the pool, so nothing else runs on it this step.
            WarpOut();
            return;
        }

        //Update Distance To The Player

        UpdateDistanceToPlayer();

        //Check If We Can Launch Drones

        CheckForDroneLaunch();

        //Firstly, We Need To Update The Target

        UpdateTarget();

        //Next RotateToTheTarget
        RotateToTarget(Time.fixedDeltaTime);
    }

    //Simply Launches The Drones ASAP If The Ship And Player Are Close Enough

    private void CheckForDroneLaunch()
    {
        //Check If The Drones Can Launch

        if (!CanLaunchDrones)
        {
            // Counts down by physics steps, so recharge time follows fixedDeltaTime rather than
            // frame rate.
            nextDroneLaunch -= Time.fixedDeltaTime;

            if (nextDroneLaunch < 0)
            {
                CanLaunchDrones = true;
            }
        }
        else
        {
            CheckIfPlayerInRange();
        }
    }

    //Checks If The Ship Is Dead

    private void CheckHealth()
    {
        if (Hm.CurrentHealth <= 0)
        {
            KillWithPoints();
        }
    }

    //Main Ship Methods

    /// <summary>
    /// Launches Drone
    /// </summary>
    public void LaunchAllDrones()
    {
        // No drones launch until the player has fired at least once; CanLaunchDrones stays true so
        // the check repeats every step.
        if (!InputManager.PlayerHasFired)
        {
            return;
        }

        nextDroneLaunch = DroneRechargeTime;

        for (int i = 0; i < DroneLaunchers.Length; i++)
        {
            DroneLaunchers[i].LaunchDrones(NumberOfDronesPerLauncher);
        }

        CanLaunchDrones = false;
    }

    public void UpdateTarget()
    {
        //Check If The Player Is Inside The Patrol Range And That He Has Fired

        if (distToPlayer < EngagePlayerDistance * EngagePlayerDistance && InputManager.PlayerHasFired)
        {
            //Calculate The Time It Will Take To Reach The Player

            tFloat = Mathf.Sqrt(distToPlayer) / Sm.BoostSpeed;

            //Set The Target

            target.x = PlayerTransform.position.x + (PlayerShipMovement.Velocity.x * PlayerShipMovement.BoostSpeed) * tFloat;
            target.y = PlayerTransform.position.y + (PlayerShipMovement.Velocity.y * PlayerShipMovement.BoostSpeed) * tFloat;
        }
        else
        {
            // Outside range, or before the player fires, the carrier returns towards its warp
            // target.
            target.x = MyWarpTarget.x;
            target.y = MyWarpTarget.y;
        }
    }

    public void RotateToTarget(float dt)
    {
        //First Let's Calculate The Rotation

        newRotation = HelperFunctions.RotationToTarget(target, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);

        //Rotate To That Angle

        Sm.RotateTo(newRotation);
    }

    //Accessors

    public void UpdateDistanceToPlayer()
    {
        //Update The Distance

        tVec2.x = Tr.position.x - PlayerTransform.position.x;
        tVec2.y = Tr.position.y - PlayerTransform.position.y;

        // Kept squared to avoid a square root each step; every comparison against it must use
        // squared distances.
        distToPlayer = tVec2.SqrMagnitude();
    }

    //Checks IF The Player Is In Range For A Drone Launch

    public void CheckIfPlayerInRange()
    {
        // Squared trigger distance to match the squared distToPlayer.
        if (CanLaunchDrones && (distToPlayer < DroneTriggerDist * DroneTriggerDist))
        {
            LaunchAllDrones();
        }
    }
}

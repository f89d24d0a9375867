/*
 * Flies a pooled interceptor capital ship that alternates between boosting and coasting for random
 * spells. When the player is in range and has fired, it turns toward a point behind the player;
 * otherwise it turns toward its warp target. The trailing distance comes from its turret's gun
 * range. Static counters of live and killed interceptors are kept by Init, KillWithPoints and
 * WarpOut.
 */
using UnityEngine;

// using this project https://unity.com/resources/procedural-patterns-gameplay-programming
//    for procedural movement

public class InterceptorBehaviour : CapitalShip
{
    public static int NumberAlive;
    public static int NumberKilled;
    
    /// <summary>
    /// Multiplied by the turret gun's range in Start to give targDistToPlayer.
    /// </summary>
    public float FractionRangeToPlayerDist;
    public float BoostOnTime;
    public float BoostOffTime;
    public float EngagePlayerDistance;
    
    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;

    public HealthManager Hm;
    public TrailRenderer TrailRend;
    public TurretBehaviour Tb;

    public Transform[] ExplosionPoints;

    public GameObject MyPrefab;
    public int MyPoolNum;

    public Transform PlayerTransform;
    public ShipMovementBehaviour PlayerShipMovement;

    private float newRotation;
    private EffectsManager Em;
    private ScoreBehaviour Sb;
    private FastPool myPool;
    private float targDistToPlayer;
    private float timeBoosting;
    private float timeTurning;
    private float distToPlayer;
    private Vector2 tVec2;
    private float rNum;
    
    private void Start()
    {
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
        PlayerShipMovement = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();
        Sb = gameObject.GetComponent<ScoreBehaviour>();
        myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);
        targDistToPlayer = FractionRangeToPlayerDist * Tb.Gb.Range;
    }

    public void Init()
    {
        TrailRend.Clear();
        Sm.AmBoosting = true;
        Hm.ResetHealth();
        SetWarpTarget(Tr.position);
        NumberAlive++;
        // The first boost and coast spells use the full lengths; later ones are random.
        timeBoosting = BoostOnTime;
        timeTurning = BoostOffTime;

    }

    public void KillWithPoints()
    {
        if (Sb)
        {
            Sb.ScoreKill();
        }
        Em.SetOffManyExplosions(ExplosionPoints);

        NumberAlive--;
        NumberKilled++;
        myPool.FastDestroy(gameObject);
    }

    public void WarpOut()
    {
        NumberAlive--;
        myPool.FastDestroy(gameObject);
    }

    private void FixedUpdate()
    {
        if (Hm.CurrentHealth <= 0)
        {
            KillWithPoints();
            return;
        }

        if (CheckForWarp(Tr.position))
        {
            WarpOut();
        }

        UpdateDistanceToPlayer();
        
        // Only the active spell's timer counts down, and both timers are redrawn at each switch.
        if (Sm.AmBoosting)
        {
            timeBoosting -= Time.fixedDeltaTime;
            if (timeBoosting < 0.0f)
            {
                Sm.AmBoosting = false;
                // Random.value lies between 0 and 1, so later spells last anywhere up to
                // BoostOnTime or BoostOffTime.
                timeBoosting = Random.value * BoostOnTime;
                timeTurning = Random.value * (BoostOffTime);
            }

        } else
        {
            timeTurning -= Time.fixedDeltaTime;
            if (timeTurning < 0.0f)
            {
                Sm.AmBoosting = true;
                timeTurning = Random.value * (BoostOffTime);
                timeBoosting = Random.value * (BoostOnTime);
            }
        }
        RotateToTarget(Time.fixedDeltaTime);
    }

    public void RotateToTarget(float dt)
    {
        // Squared distance is compared with the squared range. rNum drifts toward a fresh random
        // value each tick by a factor of 0.5 times dt, so the trailing offset wanders slowly
        // between 0 and the full targDistToPlayer instead of jumping.
        if (distToPlayer < EngagePlayerDistance * EngagePlayerDistance && InputManager.PlayerHasFired)
        {
            // if we are moving, aim a bit behind the engage target to avoid creeping up on the player
            rNum = Mathf.Lerp(rNum, Random.value, 0.5f * dt);
            Vector2 target;
            // The target sits behind the player along its velocity. Example: the player at the
            // origin moving (1,0), with targDistToPlayer 8 and rNum 0.5, gives a target of (-4,0).
            target.x = PlayerTransform.position.x - (targDistToPlayer * rNum * PlayerShipMovement.Velocity.x);
            target.y = PlayerTransform.position.y - (targDistToPlayer * rNum * PlayerShipMovement.Velocity.y);
            newRotation = HelperFunctions.RotationToTarget(target, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
        } else
        {
            // Outside engage range, or before the first shot, it turns toward MyWarpTarget.
            newRotation = HelperFunctions.RotationToTarget(MyWarpTarget, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
        }

        Sm.RotateTo(newRotation);
    }

    public void UpdateDistanceToPlayer()
    {
        tVec2.x = Tr.position.x - PlayerTransform.position.x;
        tVec2.y = Tr.position.y - PlayerTransform.position.y;
        distToPlayer = tVec2.SqrMagnitude();
    }
}

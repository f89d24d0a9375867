/*
 * Steers a pooled gunship capital ship each physics tick by choosing a target point and turning
 * toward it through ShipMovementBehaviour. Close to the player it matches the player's heading, at
 * middle range it heads straight for the player, and otherwise it heads for its warp target. The
 * player-dependent modes only apply after InputManager.PlayerHasFired. Static counters of live and
 * killed gunships across all instances are kept by Init, KillWithPoints and WarpOut, and both of
 * the latter return the object to its pool.
 */
using UnityEngine;

// using this project https://unity.com/resources/procedural-patterns-gameplay-programming
//    for procedural movement

public class GunShipBehaviour : CapitalShip
{
    /// <summary>
    /// Incremented in Init and decremented by each kill or warp, so each spawned ship should leave
    /// through exactly one of them to keep the count right.
    /// </summary>
    public static int NumberAlive;
    public static int NumberKilled;

    /// <summary>
    /// Both distances are squared in UpdateTarget before being compared with the squared distance
    /// to the player.
    /// </summary>
    public float EngagePlayerDistance;
    public float AlignPlayerDistance;

    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;

    public HealthManager Hm;
    public TrailRenderer TrailRend;
    public Transform[] ShieldShipEscortPositions;

    public Transform[] ExplosionPoints;

    public GameObject MyPrefab;
    public int MyPoolNum;

    public Transform PlayerTransform;
    public ShipMovementBehaviour PlayerShipMovement;

    private float newRotation;
    private EffectsManager Em;
    private ScoreBehaviour Sb;
    private FastPool myPool;
    private Vector2 target;
    private float distToPlayer;
    private Vector2 tVec2;

    private void Start()
    {
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
        PlayerShipMovement = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();
        Sb = gameObject.GetComponent<ScoreBehaviour>();
        myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);
    }

    public void Init()
    {
        TrailRend.Clear();
        Sm.AmBoosting = true;
        Hm.ResetHealth();
        // The spawn position is handed to CapitalShip as the warp target.
        SetWarpTarget(Tr.position);
        NumberAlive++;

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
            // A ship killed here is back in the pool, so it does not also warp out this tick.
            KillWithPoints();
            return;
        }

        if (CheckForWarp(Tr.position))
        {
            WarpOut();
        }

        UpdateDistanceToPlayer();
        UpdateTarget(Time.fixedDeltaTime);
        RotateToTarget(Time.fixedDeltaTime);
    }

    public void UpdateTarget(float dt)
    {
        
        // The align test comes first, so it wins wherever both ranges cover the distance. Aligning
        // puts the target one step ahead along the player's velocity, scaled by the player's
        // BoostSpeed, so the ship turns to match the player's heading rather than turning toward
        // the player.
        if (distToPlayer < AlignPlayerDistance * AlignPlayerDistance && InputManager.PlayerHasFired)
        {
            // align with the player's heading
            target.x = Tr.position.x + (PlayerShipMovement.Velocity.x * PlayerShipMovement.BoostSpeed * dt);
            target.y = Tr.position.y + (PlayerShipMovement.Velocity.y * PlayerShipMovement.BoostSpeed * dt);
        }
        else if (distToPlayer < EngagePlayerDistance * EngagePlayerDistance && InputManager.PlayerHasFired)
        {
            // head straight for the player
            target.x = PlayerTransform.position.x;
            target.y = PlayerTransform.position.y;
        }
        else
        {
            // Beyond engage range, or before the first shot, the ship turns toward MyWarpTarget
            // from CapitalShip.
            target.x = MyWarpTarget.x;
            target.y = MyWarpTarget.y;
        }
    }

    public void RotateToTarget(float dt)
    {
        // Turns at most Sm.RotationSpeed times dt degrees per tick toward the target.
        newRotation = HelperFunctions.RotationToTarget(target, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
        Sm.RotateTo(newRotation);
    }

    public void UpdateDistanceToPlayer()
    {
        tVec2.x = Tr.position.x - PlayerTransform.position.x;
        tVec2.y = Tr.position.y - PlayerTransform.position.y;
        // Squared distance avoids a square root; the range fields are squared to match.
        distToPlayer = tVec2.SqrMagnitude();
    }
}

/*
 * Drives a pooled laser-arm boss through two states. It first turns to aim at a lead point ahead
 * of the player, then charges in a straight boost for BoostTime before stopping dead and aiming
 * again. The charge starts when the player lies inside the AttackAngle cone around the boss's
 * facing, and only after InputManager.PlayerHasFired. At zero health it scores, explodes and
 * returns to its pool.
 */
using UnityEngine;

public class LaserArmBossBehaviour : MonoBehaviour
{
    /// <summary>
    /// Vector2.Angle is unsigned, so this is the cone's half-width in degrees on either side of the
    /// facing.
    /// </summary>
    public float AttackAngle;
    public float BoostTime;

    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;
    public HealthManager Hm;
    public TrailRenderer[] TrailRend;

    public Transform[] ExplosionPoints;

    public Transform PlayerTransform;
    public ShipMovementBehaviour PlayerShipMovement;

    public GameObject MyPrefab;
    public int MyPoolNum;
 
    private EffectsManager Em;
    private ScoreBehaviour Sb;
    private FastPool myPool;
    private float timeLeftToBoost;
    private bool rotating;
    private float tFloat;
    private Vector2 targetLocation;
    private Vector2 tVec2;
    private float sqrDistanceToHostile;
    private float newRotation;
    private float angleToTarget;
    
    private void Start()
    {
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
        PlayerShipMovement = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();
        myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);
        Sb = gameObject.GetComponent<ScoreBehaviour>();

    }

    public void Init()
    {
        ResetTrails();
        Sm.AmBoosting = false;
        // A reused boss starts in the aiming state without boosting.
        rotating = true;
        Hm.ResetHealth();
    }

    private void ResetTrails()
    {
        for (int i = 0; i < TrailRend.Length; i++)
        {
            TrailRend[i].Clear();
        }
    }

    public void Kill()
    {
        if (Sb)
        {
            Sb.ScoreKill();
        }
        Em.SetOffManyExplosions(ExplosionPoints);
        myPool.FastDestroy(gameObject);
    }

    private void FixedUpdate()
    {
        CheckHealth();
        if (rotating)
        {
            // The view test uses the player's actual position, not the lead point, so the charge
            // begins when the player itself is inside the cone.
            if (IsTargetInView() && InputManager.PlayerHasFired)
            {
                timeLeftToBoost = BoostTime;
                rotating = false;
                Sm.AmBoosting = true;
            }
            else
            {
                // Distance and lead are only refreshed while aiming; during a charge no rotation
                // is applied.
                UpdateSqrDistToHostile();
                CalculateTargetLead();

                RotateToTarget(Time.fixedDeltaTime);
            }
        } else
        {
            timeLeftToBoost -= Time.fixedDeltaTime;
            if (timeLeftToBoost <= 0.0f)
            {
                rotating = true;
                Sm.AmBoosting = false;
                // Velocity is zeroed so the boss does not drift while it aims again.
                Sm.SetVelocityZero();
            }
        }
    }   

    private void CheckHealth()
    {
        if (Hm.CurrentHealth <= 0)
        {
            Kill();
        }
    }

    public void UpdateSqrDistToHostile()
    {
        tVec2.x = Tr.position.x - PlayerTransform.position.x;
        tVec2.y = Tr.position.y - PlayerTransform.position.y;
        sqrDistanceToHostile = Vector2.SqrMagnitude(tVec2);
    }

    public void CalculateTargetLead()
    {
        CalculateInterceptTime();

        // Example: 20 units away with this boss's BoostSpeed at 10 gives tFloat 2. A player moving
        // (1,0) with BoostSpeed 5 then puts the target 10 units ahead of the player.
        targetLocation.x = PlayerTransform.position.x + (tFloat * PlayerShipMovement.Velocity.x * PlayerShipMovement.BoostSpeed);
        targetLocation.y = PlayerTransform.position.y + (tFloat * PlayerShipMovement.Velocity.y * PlayerShipMovement.BoostSpeed);
    }

    private void CalculateInterceptTime()
    {
        // The time this boss needs to cover the current distance at its own boost speed.
        tFloat = Mathf.Sqrt(sqrDistanceToHostile) / Sm.BoostSpeed;
    }

    public void RotateToTarget(float dt)
    {
        newRotation = HelperFunctions.RotationToTarget(targetLocation, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
        Sm.RotateTo(newRotation);
    }

    public bool IsTargetInView()
    {
        tVec2.x = PlayerTransform.position.x - Tr.position.x;
        tVec2.y = PlayerTransform.position.y - Tr.position.y;
        angleToTarget = Vector2.Angle(Tr.up, tVec2);

        if (angleToTarget < AttackAngle)
        {
            return true;
        }
        return false;
    }
}

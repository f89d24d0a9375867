/*
 * Aims and fires a turret at ships found on a hostile layer. Each physics step, UpdateState either
 * keeps the current target or rescans with an overlap circle. The scan picks the first hit inside
 * the field of view. While a target is held, the turret predicts where the target will be from a
 * sampled position and velocity, then turns toward that point at a capped speed. Target samples
 * are refreshed on a timer that shrinks by a fixed amount on every refresh. The gun fires on any
 * fresh pick or while the target stays within the inner kill zone.
 */
using UnityEngine;

public class TurretBehaviour : MonoBehaviour
{
    public float FieldOfView;
    public float RotationSpeed;
    public Transform Tr;
    public GunBehaviour Gb;
    public Transform FixedTr;

    public TurretState MyState;
    public GameObject HostileTargetGO;
    public Transform HostileTargetTr;
    public ShipMovementBehaviour HostileTargetSm;
    public int HostileLayerMask;

    private Collider2D[] allNeighbours;
    private int numberOfNeighbours;
    private float gunRange, angleToTarget, distToHostile, tFloat;
    private Vector2 tVec2;

    public Vector2 TargetLocation;

    private EffectsManager Em;

    private Vector2 lastHostilePosition, lastHostileVelocity;

    /// <summary>
    /// This is the first interval between target samples. Each later sample shortens the interval
    /// by TargetUpdateFrequencyDecreaseRate, giving 0.5, 0.49, 0.48 seconds and so on.
    /// </summary>
    public static float MaxTargetUpdateFrequency = 0.5f;
    public static float TargetUpdateFrequencyDecreaseRate = 0.01f;
    private float timeToTargetUpdate, lastTargetUpdate;


    /// <summary>
    /// This caps how many colliders one scan can return, since OverlapCircleNonAlloc fills a fixed
    /// buffer of this size.
    /// </summary>
    private int maxNeighbours = 10;

    /// <summary>
    /// The firing range is a fraction of the gun range. With a gun range of 8, a held target must
    /// come within 2 units to keep the gun firing.
    /// </summary>
    public static float FireRange = 0.25f;
    public static float KillZoneFraction = 0.25f;
    // Use this for initialization
    void Start () {
		// Init sets the gun range, which the scan radius depends on.
		Init(LayerMask.GetMask("PlayerShips"));
        allNeighbours = new Collider2D[maxNeighbours];

        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
	}
	
    public void Init(int hostileLayerMask)
    {
        HostileLayerMask = hostileLayerMask;
        MyState = TurretState.NoTarget;
        Gb.Init();
        gunRange = Gb.Range;
        timeToTargetUpdate = MaxTargetUpdateFrequency;
    }
    public float SqrDistToHostile()
    {
        tVec2.x = Tr.position.x - HostileTargetTr.position.x;
        tVec2.y = Tr.position.y - HostileTargetTr.position.y;
        return tVec2.sqrMagnitude;
    }

    /// <summary>
    /// Returns true at the first hit whose direction lies within FieldOfView. If no hit qualifies,
    /// the target fields are left pointing at the last collider checked, and the method returns
    /// false.
    /// </summary>
    public bool CheckForHostiles()
    {

      
        //find all enemies
        numberOfNeighbours = Physics2D.OverlapCircleNonAlloc(Tr.position, gunRange, allNeighbours, HostileLayerMask);

        if(numberOfNeighbours > 0)
        {
            for(int i = 0; i < numberOfNeighbours; ++i)
            {
               


                HostileTargetGO = allNeighbours[i].gameObject;
                HostileTargetTr = HostileTargetGO.transform;
                HostileTargetSm = HostileTargetGO.GetComponent<ShipMovementBehaviour>();

                // Resetting this before sampling restarts the refresh schedule at
                // MaxTargetUpdateFrequency for every newly considered target.
                lastTargetUpdate = MaxTargetUpdateFrequency;

                UpdateTargetPositionAndVelocity();

                if (IsTargetInView())
                {
                    return true;
                }
            }
        }

        return false;

     

    }
    /// <summary>
    /// The recorded velocity is the movement Velocity scaled by BoostSpeed. The timer is set to the
    /// current interval, and that interval is then shortened for the next refresh.
    /// </summary>
    private void UpdateTargetPositionAndVelocity()
    {
        lastHostilePosition.x = HostileTargetTr.position.x;
        lastHostilePosition.y = HostileTargetTr.position.y;
        lastHostileVelocity.x = HostileTargetSm.Velocity.x * HostileTargetSm.BoostSpeed;
        lastHostileVelocity.y = HostileTargetSm.Velocity.y * HostileTargetSm.BoostSpeed;

       

        timeToTargetUpdate = lastTargetUpdate;

        lastTargetUpdate -= TargetUpdateFrequencyDecreaseRate;
    }

    public bool IsTargetInView()
    {
       

        tVec2.x = HostileTargetTr.position.x - Tr.position.x;
        tVec2.y = HostileTargetTr.position.y - Tr.position.y;
        // The angle is measured from FixedTr, not from the rotating Tr, so the field of view stays
        // fixed to the mount while the barrel turns.
        angleToTarget = Vector2.Angle(FixedTr.up, tVec2);

        if (angleToTarget < FieldOfView)
        {
            return true;
        }
        

        return false;
    }

    public bool IsTargetInKillZone()
    {


        tVec2.x = HostileTargetTr.position.x - Tr.position.x;
        tVec2.y = HostileTargetTr.position.y - Tr.position.y;
        angleToTarget = Vector2.Angle(FixedTr.up, tVec2);

        // With FieldOfView 60 and KillZoneFraction 0.25, the target must lie within 15 degrees of
        // the mount's up direction.
        if (angleToTarget < FieldOfView * KillZoneFraction)
        {
            return true;
        }


        return false;
    }
    /// <summary>
    /// The state and firing flag are cleared first. A held target keeps firing only if it is inside
    /// both the squared range and the kill zone. Otherwise the turret rescans, and a fresh pick
    /// fires as soon as it is in view.
    /// </summary>
    public void UpdateState(float dt)
    {
        MyState = TurretState.NoTarget;
        Gb.Firing = false;

        if(HostileTargetGO && HostileTargetGO.activeSelf)
        {
            //check to see if target is still in view
          

            distToHostile = SqrDistToHostile();

            timeToTargetUpdate -= dt;

            if (timeToTargetUpdate < 0)
            {
                UpdateTargetPositionAndVelocity();
            }

            // The comparison uses squared distances, so gunRange * FireRange is squared on both
            // sides instead of taking a square root.
            if(distToHostile < gunRange * gunRange * FireRange  * FireRange && IsTargetInKillZone())
            {
                Gb.Firing = true;
                MyState = TurretState.Target;
                return;
            }
           
        }

        // This is reached only when the held target did not qualify, so the scan runs again on
        // every such step.
        if(MyState == TurretState.NoTarget)
        {
            if (CheckForHostiles())
            {
                Gb.Firing = true;
                MyState = TurretState.Target;
                return;
            }
        }
        
        
    }

    private void FixedUpdate()
    {
        UpdateState(Time.fixedDeltaTime);

       
        if(MyState == TurretState.Target)
        {
          
            CalculateTargetLead();
            RotateToTarget(Time.fixedDeltaTime);
        }
      
    }



    private void Update()
    {
        if (Gb.FireFrame)
        {
            Em.Sm.PlayTurretLaser(Tr.position);
        }
    }
    /// <summary>
    /// The lead time is the current distance divided by projectile speed. At distance 4 and speed 8
    /// the lead time is 0.5, so a recorded velocity of (2, 0) puts the aim point 1 unit ahead in x
    /// of the last sampled position.
    /// </summary>
    public void CalculateTargetLead()
    {
        tFloat = Mathf.Sqrt(SqrDistToHostile()) / Gb.ProjectileSpeed;
        TargetLocation.x = lastHostilePosition.x + tFloat * lastHostileVelocity.x;
        TargetLocation.y = lastHostilePosition.y + tFloat * lastHostileVelocity.y;
        
    }

    public void RotateToTarget(float dt)
    {
       
        tVec2.x = TargetLocation.x - Tr.position.x;
        tVec2.y = TargetLocation.y - Tr.position.y;



        // Atan2 gives the angle from the x axis, and subtracting 90 points the transform's up axis
        // at the aim point. MoveTowardsAngle limits each step to dt * RotationSpeed degrees and
        // takes the shorter way round.
        Tr.eulerAngles = new Vector3(0, 0, Mathf.MoveTowardsAngle(Tr.eulerAngles.z, Mathf.Atan2(tVec2.y, tVec2.x) * Mathf.Rad2Deg - 90, dt * RotationSpeed));
    }
}

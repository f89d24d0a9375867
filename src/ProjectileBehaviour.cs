using UnityEngine;

// attached to each projectile. Fired from a gun's pool, flies straight and returns to the pool on a hit or when its time is up

public class ProjectileBehaviour : MonoBehaviour
{
    [Tooltip("The speed of the projectile in world units per second")]
    public float Speed;
    [Tooltip("How long the projectile flies before returning to the pool")]
    public float LifeTime;
    [Tooltip("The damage dealt to the ship that is hit")]
    public int Damage;
    [Tooltip("The layer mask of the layers this projectile can hit")]
    public int HitMask;
    [Tooltip("The speed of the debris set off on a hit")]
    public float DebrisSpeed;

    //Pool Stuff

    public GameObject MyPrefab;
    public int PoolNum;

    //Components

    public Transform Tr;
    public Rigidbody2D Rb;

    private FastPool myPool;
    private EffectsManager Em;
    private HealthManager hitHm;
    private Vector2 velocity;
    private float timeLeft;

    /// <summary>
    /// Blocks a second hit if another trigger enters in the same physics step.
    /// </summary>
    private bool hasCollided;

    private void Awake()
    {
        // Fetched in Awake because the gun reads Tr and calls Init right after the pooled spawn.
        Tr = gameObject.transform;
        Rb = gameObject.GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        myPool = FastPoolManager.GetPool(PoolNum, MyPrefab, true);
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
    }

    //Launches The Projectile Along Its Up, Adding The Ship's Velocity

    public void Init(Vector2 shipVelocity)
    {
        velocity.x = Tr.up.x * Speed + shipVelocity.x;
        velocity.y = Tr.up.y * Speed + shipVelocity.y;
        Rb.velocity = velocity;

        timeLeft = LifeTime;
        hasCollided = false;
    }

    public void Init()
    {
        Init(Vector2.zero);
    }

    //The Distance Covered In The Projectile's Life Time

    public float GetRange()
    {
        return Speed * LifeTime;
    }

    private void FixedUpdate()
    {
        timeLeft -= Time.fixedDeltaTime;

        if (timeLeft < 0)
        {
            Kill();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (hasCollided)
        {
            return;
        }

        //Only Layers In The Hit Mask Count

        if ((HitMask & (1 << collision.gameObject.layer)) != 0)
        {
            hitHm = collision.gameObject.GetComponent<HealthManager>();

            if (hitHm)
            {
                // The projectile's velocity is handed on for the knock back.
                hitHm.TakeDamage(Damage, velocity);

                Em.SetOffDebrisEffect(Tr.position, Tr.rotation, DebrisSpeed);
                Em.Sm.PlayImpact(Tr.position);

                Kill();
            }
        }
    }

    //Back To The Pool

    private void Kill()
    {
        hasCollided = true;
        myPool.FastDestroy(gameObject);
    }
}

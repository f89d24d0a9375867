/*
 * Fires pooled projectiles from a ship's gun while Firing is set, at most one per FireDelay, and
 * shows a muzzle flash on the frame a shot leaves. Projectiles come from a FastPool fetched by
 * prefab. When a ShipMovementBehaviour is found in the parents, each projectile inherits that
 * ship's velocity and pushes the ship backwards. Nothing fires until InputManager.PlayerHasFired.
 */
using UnityEngine;

// attached to each gun (child). Handles firing and projectile pool

public class GunBehaviour : MonoBehaviour
{
    [Tooltip("The Projectile that this gun will fire")]
    public GameObject ProjectilePrefab;
    [Tooltip("The number of times the prefab will be cloned")]
    public int ProjectilePoolNum;

    [Tooltip("The movement behaviour of the ship this gun is attached to")]
    public ShipMovementBehaviour Sm;
    [Tooltip("The time to wait between shots")]
    public float FireDelay;
    [Tooltip("Turns on and off firing")]
    public bool Firing;
    [Tooltip("The range of this gun - pulled from the projectile")]
    public float Range;
    [Tooltip("The speed of the projectle - pulled from the projectile")]
    public float ProjectileSpeed;
    [Tooltip 
        ("Used for turning on the muzzle flash. Has to be public so that another gun can map their firing to this one")]
    public bool FireFrame;

    public Transform Tr;
    /// <summary>
    /// Shared by all guns: the kickback is this fraction of the projectile's speed.
    /// </summary>
    public static float KickBackFraction = 0.01f;

    public SpriteRenderer MuzzleFlashSprite;

    private FastPool projPool;
    private float nextFire;
    private GameObject lastProj;
    private Vector2 kickBackVelocity;
    private ProjectileBehaviour lastProjBehaviour;
    
    private void Start()
    {
        Firing = false;
        FireFrame = false;
        projPool = FastPoolManager.GetPool(ProjectilePoolNum, ProjectilePrefab, true);
        nextFire = 0;
        Sm = gameObject.GetComponentInParent<ShipMovementBehaviour>();
        // Range and speed are copied from the prefab once, here.
        Range = ProjectilePrefab.GetComponent<ProjectileBehaviour>().GetRange();
        ProjectileSpeed = ProjectilePrefab.GetComponent<ProjectileBehaviour>().Speed;

        if (MuzzleFlashSprite)
        {
            MuzzleFlashSprite.enabled = false;
        }
    }

    public void Init()
    {
        // this fixed an issue with putting the PlayerShip object in the VisibilityManager container
        if (!Sm)
        {
            // Start is what finds Sm, so calling it here sets up the pool and the parent ship when
            // Init runs before Start has.
            Start();
        }
        Firing = false;
        FireFrame = false;
        nextFire = 0.0f;
    }

    private void Update()
    {
        if (InputManager.PlayerHasFired) {
            CheckForFire();
            CheckForMuzzleFlash();
        }
    }

    private void CheckForMuzzleFlash() {
        if (MuzzleFlashSprite) {
            if (FireFrame) {
                MuzzleFlashSprite.enabled = true;
            } else {
                MuzzleFlashSprite.enabled = false;
            }
        }
    }

    private void CheckForFire()
    {
        // FireFrame is true only on the frame a shot is made. CheckForMuzzleFlash runs after this
        // in Update and reads it on that same frame.
        FireFrame = false;
        if (Firing)
        {
            nextFire -= Time.deltaTime;

            if (nextFire < 0.0f)
            {
                FireProjectile();
                // Reloaded rather than added to, so the real interval is FireDelay plus up to one
                // frame.
                nextFire = FireDelay;
                FireFrame = true;
            }
        }
        else
        {

            // The cooldown keeps running while not firing, so after a pause longer than FireDelay
            // the first shot comes on the first frame that Firing is set.
            nextFire -= Time.deltaTime;
        }
    }

    private void FireProjectile()
    {
        lastProj = projPool.FastInstantiate(Tr.position, Tr.rotation);
        lastProjBehaviour = lastProj.GetComponent<ProjectileBehaviour>();
        if (Sm)
        {
            // The projectile takes the ship's velocity, and the ship gets the opposite push along
            // the projectile's up direction. Example: speed 20 facing straight up gives a kickback
            // of (0, -0.2).
            lastProjBehaviour.Init(Sm.Velocity);
            kickBackVelocity.x = -1 * KickBackFraction * lastProjBehaviour.Tr.up.x * lastProjBehaviour.Speed;
            kickBackVelocity.y = -1 * KickBackFraction * lastProjBehaviour.Tr.up.y * lastProjBehaviour.Speed;
            Sm.AddVelocity(kickBackVelocity, Time.fixedDeltaTime);
        }
        else
        {
            // Without a parent ship the projectile uses the parameterless Init.
            lastProjBehaviour.Init();
        }
    }
}

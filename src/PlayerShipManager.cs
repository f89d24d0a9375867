using UnityEngine;

// attached to the player's ship. Takes the input from the InputManager and tells the upgrades (children) what happens

public class PlayerShipManager : MonoBehaviour
{
    [Tooltip("How far away capital ships are looked for, for the arrow")]
    public float CapitalShipSearchRadius;

    //Drone Stuff

    public GameObject PlayerDronePrefab;
    public int DronePoolNumber;
    public int DroneHostileMask;

    //The Closest Capital Ship, Null When There Is None

    public Transform ClosestCapitalShip;
    public SpriteRenderer ClosestCapitalShipSprite;

    public Transform[] ExplosionPoints;

    //Components

    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;
    public HealthManager Hm;

    //The Ship's Own Guns

    public GunBehaviour[] Gb;

    private EffectsManager Em;
    private GameManager Gm;
    private FastPool dronePool;
    private GameObject lastDroneObj;

    private int hostileMask;
    private int capitalShipMask;
    private Collider2D[] capitalShips;
    private int numberOfCapitalShips;
    private int maxCapitalShips = 25;
    private float closestSqrDist;
    private Vector2 tVec2;

    private void Awake()
    {
        Tr = gameObject.transform;
        Rb = gameObject.GetComponent<Rigidbody2D>();
        Sm = gameObject.GetComponent<ShipMovementBehaviour>();
        Hm = gameObject.GetComponent<HealthManager>();

        // Taken before the upgrades are equipped in Start, so only the ship's own guns are
        // listed.
        Gb = gameObject.GetComponentsInChildren<GunBehaviour>();
    }

    private void Start()
    {
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
        Gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        dronePool = FastPoolManager.GetPool(DronePoolNumber, PlayerDronePrefab, true);

        DroneHostileMask = LayerMask.GetMask("AIShips", "AICapitalShips");
        hostileMask = LayerMask.GetMask("AIShips", "AICapitalShips", "AIProjectiles");
        capitalShipMask = LayerMask.GetMask("AICapitalShips");
        capitalShips = new Collider2D[maxCapitalShips];

        //Equip The Upgrades

        for (int i = 0; i < UpgradeManagerBehaviour.Upgrades.Length; i++)
        {
            if (UpgradeManagerBehaviour.Upgrades[i])
            {
                // Parented to the ship so the upgrade scripts find it with GetComponentInParent.
                Instantiate(UpgradeManagerBehaviour.Upgrades[i], Tr);
            }
        }
    }

    private void FixedUpdate()
    {
        //Muffle The Sound Effects As The Ship Takes Damage

        Em.Sm.SetLowPassFromDamage(Hm.CurrentDamagePercent);

        //Check For Death

        if (Hm.CurrentHealth <= 0 && GameManager.GameRunning)
        {
            Em.SetOffManyExplosions(ExplosionPoints);

            // ResetGameOnDeath clears GameRunning, so this runs once.
            Gm.ResetGameOnDeath();
        }

        UpdateClosestCapitalShip();
    }

    private void Update()
    {
        //Check If The Ship's Guns Fired This Frame

        for (int i = 0; i < Gb.Length; i++)
        {
            if (Gb[i].FireFrame)
            {
                Em.Sm.PlayMediumLaser();
                gameObject.BroadcastMessage("UpgradeOnFireProjectile", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //Hit By An Enemy Ship Or Projectile

        if ((hostileMask & (1 << collision.gameObject.layer)) != 0)
        {
            gameObject.BroadcastMessage("UpgradeOnCollision", SendMessageOptions.DontRequireReceiver);
            Gm.ResetMultiplier();
            Em.Sleep();
        }
    }

    //Controls

    public void RotateRight(float scaledDt)
    {
        // Clockwise is a decreasing angle.
        Sm.RotateTo(Rb.rotation - Sm.RotationSpeed * scaledDt);
    }

    public void RotateLeft(float scaledDt)
    {
        Sm.RotateTo(Rb.rotation + Sm.RotationSpeed * scaledDt);
    }

    public void StartBoosting()
    {
        Sm.AmBoosting = true;
        gameObject.BroadcastMessage("UpgradeOnStartBoost", SendMessageOptions.DontRequireReceiver);
    }

    public void StopBoosting()
    {
        Sm.AmBoosting = false;
        gameObject.BroadcastMessage("UpgradeOnStopBoost", SendMessageOptions.DontRequireReceiver);
    }

    public void StartFiring()
    {
        for (int i = 0; i < Gb.Length; i++)
        {
            Gb[i].Firing = true;
        }
    }

    public void StopFiring()
    {
        for (int i = 0; i < Gb.Length; i++)
        {
            Gb[i].Firing = false;
        }
    }

    //Launches A Player Drone From The Ship

    public void SpawnDrone()
    {
        lastDroneObj = dronePool.FastInstantiate(Tr.position, Tr.rotation, null);
        lastDroneObj.GetComponent<DroneBehaviour>().Init(gameObject, DroneHostileMask);
        lastDroneObj.GetComponent<ShipMovementBehaviour>().SetVelocity(Sm.Velocity);

        gameObject.BroadcastMessage("UpgradeOnSpawnDrone", SendMessageOptions.DontRequireReceiver);
    }

    //Finds The Nearest Capital Ship For The Arrow

    private void UpdateClosestCapitalShip()
    {
        ClosestCapitalShip = null;
        ClosestCapitalShipSprite = null;
        closestSqrDist = Mathf.Infinity;

        numberOfCapitalShips = Physics2D.OverlapCircleNonAlloc(Tr.position, CapitalShipSearchRadius, capitalShips, capitalShipMask);

        for (int i = 0; i < numberOfCapitalShips; i++)
        {
            tVec2.x = capitalShips[i].transform.position.x - Tr.position.x;
            tVec2.y = capitalShips[i].transform.position.y - Tr.position.y;

            if (tVec2.sqrMagnitude < closestSqrDist)
            {
                closestSqrDist = tVec2.sqrMagnitude;
                ClosestCapitalShip = capitalShips[i].transform;
            }
        }

        if (ClosestCapitalShip)
        {
            ClosestCapitalShipSprite = ClosestCapitalShip.GetComponentInChildren<SpriteRenderer>();
        }
    }
}

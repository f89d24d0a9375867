using UnityEngine;

// escorts a capital ship at one of its escort positions and heals it while alive

public class ShieldShipBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static counts shared by all shield ships; Init increments NumberAlive and both removal
    /// paths decrement it.
    /// </summary>
    public static int NumberAlive;
    public static int NumberKilled;

    [Tooltip("The health given to the protected ship per second")]
    public float HealPerSecond;

    //Components

    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;
    public HealthManager Hm;
    public TrailRenderer TrailRend;

    public Transform[] ExplosionPoints;

    //Pool Stuff

    public GameObject MyPrefab;
    public int MyPoolNum;

    //The Escorted Ship, Set On Init

    public Transform EscortPosition;
    public HealthManager ProtectedHealth;
    public ShipMovementBehaviour ProtectedMovement;

    private EffectsManager Em;
    private ScoreBehaviour Sb;
    private FastPool myPool;
    private float newRotation;

    private void Start()
    {
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
        Sb = gameObject.GetComponent<ScoreBehaviour>();
        myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);
    }

    public void Init(Transform escortPosition, HealthManager protectedHealth, ShipMovementBehaviour protectedMovement)
    {
        TrailRend.Clear();
        Hm.ResetHealth();

        EscortPosition = escortPosition;
        ProtectedHealth = protectedHealth;
        ProtectedMovement = protectedMovement;

        Sm.AmBoosting = ProtectedMovement.AmBoosting;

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
        //Check Health First

        if (Hm.CurrentHealth <= 0)
        {
            KillWithPoints();
            return;
        }

        //Leave When The Protected Ship Is Gone

        if (!ProtectedMovement.gameObject.activeSelf)
        {
            WarpOut();
            return;
        }

        //Keep Pace With The Protected Ship

        Sm.AmBoosting = ProtectedMovement.AmBoosting;
        RotateToTarget(Time.fixedDeltaTime);

        //Heal The Protected Ship

        ProtectedHealth.Heal(HealPerSecond * Time.fixedDeltaTime);
    }

    public void RotateToTarget(float dt)
    {
        newRotation = HelperFunctions.RotationToTarget(EscortPosition.position, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
        Sm.RotateTo(newRotation);
    }
}

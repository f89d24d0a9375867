/*
 * Steers a pooled gunship boss so that it circles the player instead of closing in. Once its
 * health reaches zero it scores, explodes and returns to its pool. Each physics tick checks
 * health, then recomputes an offset target and turns toward it.
 */
using UnityEngine;

public class GunShipBossBehaviour : MonoBehaviour
{
    public float DistanceToPlayersLeft;

    public Transform Tr;
    public Rigidbody2D Rb;
    public ShipMovementBehaviour Sm;

    public HealthManager Hm;
    public TrailRenderer TrailRend;
    public Transform[] ExplosionPoints;

    public Transform PlayerTransform;
    public ShipMovementBehaviour PlayerShipMovement;

    public GameObject MyPrefab;
    public int MyPoolNum;
 
    private EffectsManager Em;
    private ScoreBehaviour Sb;
    private FastPool myPool;
    private Vector2 targetLocation;
    private Vector2 tVec2;
    private float newRotation;
    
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
        TrailRend.Clear();
        Sm.AmBoosting = true;
        Hm.ResetHealth();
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
        UpdateTarget();

        RotateToTarget(Time.fixedDeltaTime);
    }

    private void CheckHealth()
    {
        if (Hm.CurrentHealth <= 0)
        {
            Kill();
        }
    }

    public void UpdateTarget()
    {
        tVec2.x = Tr.position.x - PlayerTransform.position.x;
        tVec2.y = Tr.position.y - PlayerTransform.position.y;
        // The target is the midpoint of the boss and the player, shifted by half their separation
        // turned a quarter clockwise. Example: a boss at (10,0) and the player at the origin give
        // (5,-5), 45 degrees off the direct line, so the boss keeps swinging round the player.
        targetLocation.x = 0.5f * (Tr.position.x + tVec2.y + PlayerTransform.position.x);
        targetLocation.y = 0.5f * (Tr.position.y - tVec2.x + PlayerTransform.position.y);
    }

    public void RotateToTarget(float dt)
    {
        // The turn per tick is capped by Sm.RotationSpeed times dt.
        newRotation = HelperFunctions.RotationToTarget(targetLocation, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
        Sm.RotateTo(newRotation);
    }
}

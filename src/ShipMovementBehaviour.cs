using UnityEngine;

// attached to every ship. Velocity is kept as a fraction of BoostSpeed, so Velocity * BoostSpeed is the world velocity

public class ShipMovementBehaviour : MonoBehaviour
{
    [Tooltip("The top speed of the ship in world units per second")]
    public float BoostSpeed;
    [Tooltip("How fast the ship turns, in degrees per second")]
    public float RotationSpeed;
    [Tooltip("How fast the velocity moves toward the facing direction while boosting, per second")]
    public float Acceleration;
    [Tooltip("How fast the velocity fades while not boosting, per second")]
    public float Drag;
    [Tooltip("Turns the engine on and off")]
    public bool AmBoosting;
    [Tooltip("The velocity of the ship as a fraction of the boost speed")]
    public Vector2 Velocity;

    public Transform Tr;
    public Rigidbody2D Rb;

    private Vector2 facing;

    private void Awake()
    {
        // Fetched in Awake because spawners set the velocity right after a pooled spawn, before
        // Start.
        Tr = gameObject.transform;
        Rb = gameObject.GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        //Accelerate Toward The Facing Direction Or Drift To A Stop

        if (AmBoosting)
        {
            facing.x = Tr.up.x;
            facing.y = Tr.up.y;
            Velocity = Vector2.MoveTowards(Velocity, facing, Acceleration * Time.fixedDeltaTime);
        }
        else
        {
            Velocity = Vector2.MoveTowards(Velocity, Vector2.zero, Drag * Time.fixedDeltaTime);
        }

        //Move The Body

        Rb.velocity = Velocity * BoostSpeed;
    }

    //Sets The Rotation To The Angle Given By HelperFunctions.RotationToTarget

    public void RotateTo(float angle)
    {
        Rb.MoveRotation(angle);
    }

    //Adds A World Space Velocity Change (Knock Back, Kick Back)

    public void AddVelocity(Vector2 velocity, float dt)
    {
        // Callers have already scaled the change, so it is only converted to velocity units.
        Velocity.x += velocity.x / BoostSpeed;
        Velocity.y += velocity.y / BoostSpeed;
    }

    public void SetVelocity(Vector2 velocity)
    {
        Velocity.x = velocity.x;
        Velocity.y = velocity.y;
    }

    public void SetVelocityFullSpeed()
    {
        Velocity.x = Tr.up.x;
        Velocity.y = Tr.up.y;
    }

    public void SetVelocityZero()
    {
        Velocity.x = 0;
        Velocity.y = 0;
    }
}

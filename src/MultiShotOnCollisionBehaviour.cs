using UnityEngine;

/// <summary>
/// Fires every gun in Gb for a single frame when a collision trigger calls UpgradeOnCollision and
/// the roll passes ChanceToFire.
/// </summary>
public class MultiShotOnCollisionBehaviour : MonoBehaviour
{
    public GunBehaviour[] Gb; // Array to hold the multiple guns which we are firing
    public float ChanceToFire; // Chance to fire when collision is triggered

    bool fireFrame; // Flag to fire guns

    private EffectsManager Em; // Effects manager to play small laser single effect


    /// <summary>
    /// Instanitates the guns and initialises them
    /// </summary>
    void Start()
    {
        // For each gun
        for (int i = 0; i < Gb.Length; i++)
        {
            // Set the shipmovementbehaviour of the projectiles to the parent as this object is attached to the player ship
            Gb[i].Sm = GetComponentInParent<ShipMovementBehaviour>();
            Gb[i].Init(); // Initilise the guns
        }
        fireFrame = false; // Instantiate flag to false
        // Requires a scene object named "EffectsManager"; without one, Start throws.
        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>(); // Get the effects manager
    }

    // Update is called once per frame
    void Update()
    {
        // If the frame requires the guns be fired
        if (fireFrame == true)
        {
            // For each gun, set to firing
            for (int i = 0; i < Gb.Length; i++)
            {
                Gb[i].Firing = true;
            }
            // Firing stays true for exactly one Update, so several collisions within one frame
            // still give a single volley.
            fireFrame = false; // Stop firing next frame
        }
        else
        {
            // Set all guns to not fire
            for (int i = 0; i < Gb.Length; i++)
            {
                Gb[i].Firing = false;
            }
        }

        // For each gun that has fired
        for (int i = 0; i < Gb.Length; i++)
        {
            // Plays one laser sound for each gun that reports firing this frame.
            if (Gb[i].FireFrame)
            {
                // Play the small laser effect at the gun position
                Em.Sm.PlaySmallLaser(Gb[i].Tr.position);
            }
        }
    }

    /// <summary>
    /// Decides if the guns should fire based on the chance to fire. Triggered by the collision triggers.
    /// </summary>
    public void UpgradeOnCollision()
    {
        // Random.value lies in 0 to 1 inclusive, so a ChanceToFire of 0.25 fires on about a
        // quarter of calls, and 1 or more fires on every call.
        float chance = Random.value; // Random value between 0 and 1 used to determine if firing is true
        // If the random value is less than or equal to the chance to fire
        if (chance <= ChanceToFire)
        {
            fireFrame = true; // Fire the guns next frame
        }
    }
}

using UnityEngine;

/// <summary>
/// Fires every gun in Gb for a single frame when the player's shot calls UpgradeOnFireProjectile
/// and the roll passes ChanceToFire.
/// </summary>
public class MultiShotUpgradeBehaviour : MonoBehaviour
{
    public GunBehaviour[] Gb; // Array to hold the multiple guns which we are firing
    public float ChanceToFire; // Chance to fire when the player fires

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
        // If the gun must be fired on thie frame
        if (fireFrame == true)
        {
            // For each gun set to firing
            for (int i = 0; i < Gb.Length; i++)
            {
                Gb[i].Firing = true;
            }
            // Firing is held for one Update only, so repeated calls before the next frame still
            // give one volley.
            fireFrame = false; // Don't fire next frame
        }
        else
        {
            // Set all guns to not firing
            for (int i = 0; i < Gb.Length; i++)
            {
                Gb[i].Firing = false;
            }
        }

        // For each gun that fired this frame
        for (int i = 0; i < Gb.Length; i++)
        {
            // Plays one laser sound for each gun that reports firing this frame.
            if (Gb[i].FireFrame)
            {
                // Play the small laser effect at the gun transform
                Em.Sm.PlaySmallLaser(Gb[i].Tr.position);
            }
        }
    }

    /// <summary>
    /// Called when the guns on the player must fire
    /// </summary>
    public void UpgradeOnFireProjectile()
    {
        // A ChanceToFire of 0.5 fires on about half of calls; 1 or more fires on every call.
        float chance = Random.value; // A value between 0 and 1 to compare to the fire chance
        // If the random value is less than or equal to the chance to fire
        if (chance <= ChanceToFire)
        {
            fireFrame = true; // Fire on the next frame
        }
    }

}

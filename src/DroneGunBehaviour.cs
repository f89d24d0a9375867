/*
 * Rolls a random chance to spawn a drone through PlayerShipManager each time
 * UpgradeOnFireProjectile is called, as long as the drone population is below its cap.
 */
using UnityEngine;

public class DroneGunBehaviour : MonoBehaviour {

    public float ChanceToLaunchDrone;

    private PlayerShipManager playerShipManager;
	// Use this for initialization
	void Start () {
        playerShipManager = GetComponentInParent<PlayerShipManager>();
	}

    //event management

    public void UpgradeOnFireProjectile()
    {
        // Random.value lies in 0 to 1 inclusive, so a chance of 0.25 passes about a quarter of the
        // time and a chance of 1 always passes.
        if(Random.value <= ChanceToLaunchDrone)
        {
            if(DroneBehaviour.Population < DroneBehaviour.MaxDronePopulation)
            {
                playerShipManager.SpawnDrone();
            }
        }
    }
    
}

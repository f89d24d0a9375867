/*
 * Rolls a random chance to launch a drone each time UpgradeOnCollision is called, as long as the
 * drone population is below its cap. The drone is taken from a pool and placed at this object's
 * position. It is aimed at the player's hostile mask and given the parent ship's current velocity.
 */
using UnityEngine;

public class DroneLaunchOnCollisionBehaviour : MonoBehaviour
{
    public float ChanceToLaunchDrone;
    public GameObject PlayerDronePrefab;
    public int DronePoolNumber;


    private Transform tr;
    private FastPool dronePool;
    private PlayerShipManager playerShipManager;
    private GameObject lastDroneObj;
    private ShipMovementBehaviour sm;

    // Use this for initialization
    void Start()
    {
        tr = gameObject.transform;
        playerShipManager = GetComponentInParent<PlayerShipManager>();
        // The pool is fetched once here, so SpawnDrone must not run before Start.
        dronePool = FastPoolManager.GetPool(DronePoolNumber, PlayerDronePrefab, true);
        sm = GetComponentInParent<ShipMovementBehaviour>();
    }


    //event management

    public void UpgradeOnCollision()
    {
        if (Random.value <= ChanceToLaunchDrone)
        {
            if(DroneBehaviour.Population < DroneBehaviour.MaxDronePopulation)
            {
                SpawnDrone();
            }
           
        }
    }

    public void SpawnDrone()
    {
        // The drone gets no parent, so it moves independently of this object once launched.
        lastDroneObj = dronePool.FastInstantiate(tr.position, tr.rotation, null);
        lastDroneObj.GetComponent<DroneBehaviour>().Init(gameObject, playerShipManager.DroneHostileMask);
        // The drone inherits the parent ship's velocity at launch instead of starting from rest.
        lastDroneObj.GetComponent<ShipMovementBehaviour>().SetVelocity(sm.Velocity);
    }
}

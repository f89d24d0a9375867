using UnityEngine;

// attached to each drone launcher (child) of a carrier. Launches AI drones from its pool

public class AIDroneLauncherBehaviour : MonoBehaviour
{
    public GameObject AIDronePrefab;
    public int AIDronePoolNumber;
    public int DroneHostileMask;

    public Transform Tr;

    //The Carrier's Movement, Whose GameObject Is The Drones' Home

    public ShipMovementBehaviour Sm;

    private FastPool dronePool;
    private GameObject lastDroneObj;

    private void Start()
    {
        Tr = gameObject.transform;
        Sm = gameObject.GetComponentInParent<ShipMovementBehaviour>();
        dronePool = FastPoolManager.GetPool(AIDronePoolNumber, AIDronePrefab, true);
        DroneHostileMask = LayerMask.GetMask("PlayerShips");
    }

    //Launches Up To number Drones While The Population Allows

    public void LaunchDrones(int number)
    {
        for (int i = 0; i < number && DroneBehaviour.Population < DroneBehaviour.MaxDronePopulation; i++)
        {
            lastDroneObj = dronePool.FastInstantiate(Tr.position, Tr.rotation, null);

            // The carrier is the drones' home, so they seek it when they stray.
            lastDroneObj.GetComponent<DroneBehaviour>().Init(Sm.gameObject, DroneHostileMask);
            lastDroneObj.GetComponent<ShipMovementBehaviour>().SetVelocity(Sm.Velocity);
        }
    }
}

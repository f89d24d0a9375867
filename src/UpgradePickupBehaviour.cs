/*
 * Turns a pickup into an upgrade when a player ship enters its trigger. The upgrade prefab is
 * instantiated as a child of that ship, and then the pickup is destroyed.
 */
using UnityEngine;

public class UpgradePickupBehaviour : MonoBehaviour
{
    public GameObject MyUpgradePrefab;

    private bool hasCollided;
    private PlayerShipManager pm;

    void Kill()
    {
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        pm = collision.gameObject.GetComponent<PlayerShipManager>();
        // Destroy takes effect at the end of the frame, so hasCollided stops a second trigger in
        // the same frame from granting the upgrade twice.
        if (pm && !hasCollided)
        {
            hasCollided = true;
            Instantiate(MyUpgradePrefab, collision.transform);
            Kill();
        }
    }
}

using UnityEngine;

public class ZoomOutAreaBehaviour : MonoBehaviour
{
    // Reference to zoom script
    public CameraFollow2D cameraScript;

    /// <summary>
    /// Reacts only when the entering collider's own GameObject has a PlayerShipManager.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // If something that triggers is the player, zoom out
        if (collision.gameObject.GetComponent<PlayerShipManager>())
        {
            cameraScript.ZoomOut();
        }
    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        // If something that triggers is the player, zoom in
        if (collision.gameObject.GetComponent<PlayerShipManager>())
        {
            // Mirrors the enter check, so each zoom out gets a matching zoom in.
            cameraScript.ZoomIn();
        }
    }
}

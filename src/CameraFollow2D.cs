using UnityEngine;

// attached to the main camera. Follows the player, shakes and zooms, and keeps the size of the view in world units

public class CameraFollow2D : MonoBehaviour
{
    /// <summary>
    /// The height and diagonal of the camera view in world units, set in Awake so that every Start
    /// can read them, and kept current while zooming.
    /// </summary>
    public static float ScreenDiagInWorld;
    public static float ScreenHeightInWorld;

    [Tooltip("How much shake is lost per second")]
    public float ShakeDecay;
    [Tooltip("The orthographic size when zoomed out")]
    public float ZoomedOutSize;
    [Tooltip("How quickly the zoom eases to its target size")]
    public float ZoomSpeed;

    //Components

    public Camera Cam;
    public Transform Tr;

    public Transform PlayerTransform;

    private float shake;
    private float zoomedInSize;
    private float targetSize;
    private Vector2 shakeOffset;
    private Vector3 tVec3;

    private void Awake()
    {
        Tr = gameObject.transform;
        Cam = gameObject.GetComponentInChildren<Camera>();

        zoomedInSize = Cam.orthographicSize;
        targetSize = zoomedInSize;
        shake = 0;

        UpdateScreenSize();
    }

    private void Start()
    {
        PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
    }

    private void LateUpdate()
    {
        //Ease The Zoom

        Cam.orthographicSize = Mathf.Lerp(Cam.orthographicSize, targetSize, ZoomSpeed * Time.deltaTime);
        UpdateScreenSize();

        //Decay The Shake

        // Real time, so a shake still dies out while the game is paused or slowed.
        shake = Mathf.MoveTowards(shake, 0, ShakeDecay * Time.unscaledDeltaTime);
        shakeOffset = Random.insideUnitCircle * shake;

        //Follow The Player

        tVec3.x = PlayerTransform.position.x + shakeOffset.x;
        tVec3.y = PlayerTransform.position.y + shakeOffset.y;
        tVec3.z = Tr.position.z;
        Tr.position = tVec3;
    }

    private void UpdateScreenSize()
    {
        ScreenHeightInWorld = 2 * Cam.orthographicSize;
        // The width is the height times the aspect, e.g. a height of 10 at 16:9 gives a diagonal
        // of about 20.4.
        ScreenDiagInWorld = ScreenHeightInWorld * Mathf.Sqrt(1 + Cam.aspect * Cam.aspect);
    }

    public void AddShake(float amount)
    {
        shake += amount;
    }

    public void ZoomOut()
    {
        targetSize = ZoomedOutSize;
    }

    public void ZoomIn()
    {
        targetSize = zoomedInSize;
    }
}

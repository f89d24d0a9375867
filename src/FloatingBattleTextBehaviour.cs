using UnityEngine;
using TMPro;

public class FloatingBattleTextBehaviour : MonoBehaviour
{
    public static float SpriteOffset = 4;
    public static int BaseFontSize = 12;
    public GameObject MyPrefab;
    public int PoolNum;

    public TextMeshPro TM;
    public Transform Tr;

    public Camera Cam;

    public Transform CamTr;

    public Vector2 ScoreLocation;
    public int ScoreNumber;
    public float DisplayTime;

    private float timeAlive;

    private Vector3 v3T1;

    private float leftBorder;
    private float rightBorder;
    private float topBorder;
    private float bottomBorder;

    private FastPool myPool;
    // Use this for initialization
    void Start ()
    {
        myPool = FastPoolManager.GetPool(PoolNum, MyPrefab, true);

        //Calculate Screen Borders Based On Main Camera Coordinates

        Cam = Camera.main;
        CamTr = Cam.transform;

        // Borders are stored as offsets from the camera so they follow the camera; they are taken
        // once, so a later camera size change is missed.
        leftBorder = (Cam.ViewportToWorldPoint(new Vector3(0, 0, Cam.nearClipPlane))).x - CamTr.position.x;
        rightBorder = (Cam.ViewportToWorldPoint(new Vector3(1, 0, Cam.nearClipPlane))).x - CamTr.position.x;
        topBorder = (Cam.ViewportToWorldPoint(new Vector3(0, 1, Cam.nearClipPlane))).y - CamTr.position.y;
        bottomBorder = (Cam.ViewportToWorldPoint(new Vector3(0, 0, Cam.nearClipPlane))).y - CamTr.position.y;
    }

    /// <summary>
    /// Initialises The Score Indicator
    /// </summary>
    public void SpawnBattleText(Vector2 position, int score, float displayTime)
    {
        //Set The DisplayTime

        DisplayTime = displayTime;
        // timeAlive counts down in LateUpdate; reaching below zero returns the text to the pool.
        timeAlive = DisplayTime;

        //Set The Location

        ScoreLocation.x = position.x;
        ScoreLocation.y = position.y;

        //Set The ScoreNumber

        ScoreNumber = score;
        TM.text = ScoreNumber.ToString();
        TM.fontSize = BaseFontSize;
    }


    public void SpawnBattleText(Vector2 position, int score, float displayTime, int fontSize)
    {
        //Set The DisplayTime

        DisplayTime = displayTime;
        timeAlive = DisplayTime;

        //Set The Location

        ScoreLocation.x = position.x;
        ScoreLocation.y = position.y;

        //Set The ScoreNumber

        ScoreNumber = score;
        TM.text = ScoreNumber.ToString();
        // Font size persists on the pooled object; the other overload sets it back to the base.
        TM.fontSize = fontSize;
    }

    // Update is called once per frame
    void LateUpdate () {
        //Update Real Position

        UpdatePosition();

        //Update Timer
        timeAlive -= Time.deltaTime;
        if (timeAlive < 0)
        {
            Kill();
        }
    }

    //Updates Clamped Position

    private void UpdatePosition()
    {
        //Update The Real Position

        v3T1 = Tr.position;
        // Clamped inside the screen edges minus SpriteOffset, so text for off-screen kills stays
        // visible at the border.
        v3T1.x = Mathf.Clamp(ScoreLocation.x, CamTr.position.x + leftBorder + SpriteOffset, CamTr.position.x + rightBorder - SpriteOffset);
        v3T1.y = Mathf.Clamp(ScoreLocation.y, CamTr.position.y + bottomBorder + SpriteOffset, CamTr.position.y + topBorder - SpriteOffset);

        Tr.position = v3T1;
    }

    //Kills Self Back To Pool

    public void Kill()
    {
        // Set high so no further LateUpdate can trigger a second Kill before the pool disables the
        // object.
        timeAlive = 100;
        myPool.FastDestroy(gameObject);
    }
}

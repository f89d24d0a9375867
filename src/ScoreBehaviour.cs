using UnityEngine;

// attached to every enemy that gives points when killed

public class ScoreBehaviour : MonoBehaviour
{
    [Tooltip("The points given to the player for this kill, before the multiplier")]
    public int Score;

    public Transform Tr;

    private GameManager Gm;

    private void Start()
    {
        Tr = gameObject.transform;
        Gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    //Gives The Score To The Player Where The Ship Died

    public void ScoreKill()
    {
        Gm.AddScoreAtLocation(Score, Tr.position);
    }
}

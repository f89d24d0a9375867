using UnityEngine;

public class Cycle28EndTriggerBehaviour : MonoBehaviour
{

    private GameManager Gm;

    // Use this for initialization
    void Start ()
    {
        Gm = GameObject.Find("GameManager").GetComponent<GameManager>();    
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //Check If The Player Hit The Trigger

        if (collision.gameObject.GetComponent<PlayerShipManager>())
        {
            //Level Complete
            Gm.EndCycle28();
        }
    }
}

/*
 * Shows Message once, when an object with a PlayerShipManager enters this 2D trigger. displayed
 * takes DisplayMessage's return value, so if that returns false the message is tried again on the
 * next entry.
 */
using UnityEngine;

public class PlayerMessageTriggerBehaviour : MonoBehaviour
{
    public string Message;
    public float DisplayTime;

    private GameManager Gm;

    private bool displayed;

    // Use this for initialization
    void Start()
    {
        displayed = false;
        Gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (displayed)
        {
            return;
        }

        if (collision.gameObject.GetComponent<PlayerShipManager>())
        {
            displayed = Gm.UIM.DisplayMessage(Message, DisplayTime);
        }
    }
}

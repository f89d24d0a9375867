/*
 * Reads one Rewired player's input and forwards it to the player ship and GameManager. Turning is
 * handled in physics ticks, while pause, boost and fire are handled per frame. The static
 * PlayerHasFired latch, set by the first fire press, gates many other scripts.
 */
using Rewired;
using UnityEngine;

public class InputManager : MonoBehaviour
{

    public static bool PlayerHasFired;
    public float RotationAxisCorrection;
    public int PlayerId;

    public PlayerShipManager PlayerShip;

    public GameManager GM;

    private Player player;
    private float scaledDt;

    private void Awake()
    {
        player = ReInput.players.GetPlayer(PlayerId);
        PlayerHasFired = false;
    }

    private void FixedUpdate()
    {
        if (GameManager.Paused) { return; }

        // Right takes priority; left is only read when right is not pressed.
        if (player.GetAxis("Turn Right") > 0)
        {
            // The axis value is scaled by RotationAxisCorrection and the tick length, then passed
            // as the turn amount.
            scaledDt = player.GetAxis("Turn Right") * RotationAxisCorrection * Time.fixedDeltaTime;
            PlayerShip.RotateRight(scaledDt);
        } else if (player.GetAxis("Turn Left") > 0)
        {
            scaledDt = player.GetAxis("Turn Left") * RotationAxisCorrection * Time.fixedDeltaTime;
            PlayerShip.RotateLeft(scaledDt);
        }
    }

    private void Update()
    {
        // Pause is read before the Paused check so that the same button can unpause.
        if (player.GetButtonUp("Pause"))
        {
            GM.PauseEvent();
        }

        if (GameManager.Paused) { return; }
        if (player.GetButtonDown("Boost"))
        {
            PlayerShip.StartBoosting();
        }

        if (player.GetButtonUp("Boost"))
        {
            PlayerShip.StopBoosting();
        }

        if (player.GetButtonDown("Fire")){
            // Only Awake sets this back to false.
            PlayerHasFired = true;
            PlayerShip.StartFiring();
        }

        if (player.GetButtonUp("Fire"))
        {
            PlayerShip.StopFiring();
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

}

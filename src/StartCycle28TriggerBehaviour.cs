using UnityEngine;

public class StartCycle28TriggerBehaviour : MonoBehaviour {
	public GameManager Gm;

	/// <summary>
	/// Cycle 28 only starts if the player enters the trigger without having fired once.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.GetComponent<PlayerShipManager>() && !InputManager.PlayerHasFired) {//If it's the player, and the player has not fired
			Gm.StartCycle28();
		}
	}
}

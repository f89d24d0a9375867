/*
 * Moves story text at a fixed speed toward a point above the player ship, fades it as it falls
 * behind, and deactivates it once its audio ends and a fade timer runs out. In this class the
 * muted audio only serves as a clock for the text's lifetime. Alpha is only ever lowered.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class StoryTextBehaviour : MonoBehaviour {

	public float DistanceAbovePlayerInScreenHeight, SpeedAsFractionOfPlayerSpeed;

	public float DeadzoneInScreenHeight, OpacityDeadzoneInScreenHeight, FadeOutTime;
	
	public AudioSource MySource;
	public TextMeshPro MyText;

	private Transform playerTransform;
	private ShipMovementBehaviour playerSm;

	private Vector3 targetPosition, displacement;
	private Transform tr;
	private float mySpeed, distance;

	private float r;
	private Color textColor=new Color();
	private float fadeOutTimer, opacityMagnitude, lastOpacity, newOpacity;

	private void Start() {
		playerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
		playerSm = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();
		tr = gameObject.transform;
		mySpeed = playerSm.BoostSpeed * SpeedAsFractionOfPlayerSpeed;
		MySource.Play();
		MySource.mute = true;
		opacityMagnitude = 1f;
		fadeOutTimer = FadeOutTime;
	}

	private void LateUpdate() {
		UpdateTargetPosition();
		UpdateDisplacement(Time.smoothDeltaTime);
		UpdateOpacity();
		UpdatePosition();
		CheckAudioSource(Time.smoothDeltaTime);
		// A second pass applies the opacityMagnitude that CheckAudioSource just lowered in the
		// same frame.
		UpdateOpacity();
	}

	private void UpdateTargetPosition() {
		targetPosition.x = playerTransform.position.x;
		targetPosition.y = playerTransform.position.y + DistanceAbovePlayerInScreenHeight * CameraFollow2D.ScreenHeightInWorld;
		targetPosition.z = playerTransform.position.z;
	}

	private void UpdateDisplacement(float dt) {
		displacement.x = targetPosition.x - tr.position.x;
		displacement.y = targetPosition.y - tr.position.y;
		displacement.z = targetPosition.z - tr.position.z;

		distance = displacement.magnitude;

		if (distance < DeadzoneInScreenHeight*CameraFollow2D.ScreenHeightInWorld) {
			displacement.x = 0;
			displacement.y = 0;
			displacement.z = 0;
		} else {
			// Outside the deadzone each step has length mySpeed × dt whatever the distance: a
			// speed of 20 and a dt of 0.02 move the text 0.4 units toward the target.
			displacement.x *= mySpeed * dt / distance;
			displacement.y *= mySpeed * dt / distance;
			displacement.z *= mySpeed * dt / distance;
		}
	}

	private void UpdateOpacity() {
		textColor = MyText.faceColor;
		lastOpacity = textColor.a;
		if (distance < OpacityDeadzoneInScreenHeight*CameraFollow2D.ScreenHeightInWorld) {
			if (opacityMagnitude <= lastOpacity) {
				textColor.a = opacityMagnitude;
			}
		} else {
			r = distance - OpacityDeadzoneInScreenHeight * CameraFollow2D.ScreenHeightInWorld;
			// Beyond the deadzone alpha falls with the square of the excess distance r: a screen
			// height of 10 and an r of 5 give 10 / 25 = 0.4, times opacityMagnitude.
			newOpacity = CameraFollow2D.ScreenHeightInWorld / (r * r) * opacityMagnitude;
			if (newOpacity < lastOpacity) {
				textColor.a = newOpacity;
			}
		}

		MyText.faceColor = textColor;
	}

	private void UpdatePosition() {
		tr.Translate(displacement);
	}

	private void CheckAudioSource(float dt) {
		if (!MySource.isPlaying) {
			fadeOutTimer -= dt;
			// Falls from 1 to 0 across FadeOutTime; the object is disabled on the frame the timer
			// drops below zero.
			opacityMagnitude = fadeOutTimer / FadeOutTime;
			if (fadeOutTimer < 0) {
				gameObject.SetActive(false);
			}
		}
	}
}

/*
 * Steers one element of a chain of pooled ships. Each element periodically drops a follow point
 * ahead of itself, and the next element steers toward its leader's point; an element without a
 * living leader steers by the player's position instead. Init readies a reused instance and counts
 * it in NumberOfBossElements. KillWithPoints, reached from FixedUpdate once health is gone,
 * uncounts it and returns it to the pool.
 */
using UnityEngine;

public class TrainElementBehaviour : CapitalShip {

	public static int NumberOfBossElements = 0;

	public float UpdatePositionDelay;
	public TrainElementBehaviour Leader;

	public Vector2 MyFollowPosition;
	public Transform MyFollowTransform;
	public GameObject[] MyTurrets;

	public Transform Tr;
	public Rigidbody2D Rb;
	public ShipMovementBehaviour Sm;
	public HealthManager Hm;

	public TrailRenderer[] TrailRend;

	public Transform PlayerTransform;
	public ShipMovementBehaviour PlayerShipMovement;
	public Transform[] ExplosionPoints;

	public GameObject MyPrefab;
	public int MyPoolNum;
	private FastPool myPool;

	private EffectsManager Em;
	private ScoreBehaviour Sb;

	private Vector2 tVec2;
	private Vector2 target;
	private float newRotation;
	private float updatePositionTimer=0;

	void Start() {
		Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
		PlayerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();
		PlayerShipMovement = GameObject.Find("PlayerShip").GetComponent<ShipMovementBehaviour>();
		Sb = gameObject.GetComponent<ScoreBehaviour>();
		myPool = FastPoolManager.GetPool(MyPoolNum, MyPrefab, true);
		DropFollowPosition();
		updatePositionTimer = UpdatePositionDelay;
	}

	public Transform Init(float numberOfTurrets, TrainElementBehaviour leader) {
		//reset the trail renderers
		for (int i = 0; i < TrailRend.Length; i++) {
			TrailRend[i].Clear();
		}

		Sm.AmBoosting = true;
		Hm.ResetHealth();

		//decide how many turrets it will have before spawning
		for (int i = 0; i < MyTurrets.Length; i++) {
			// The turret count is compared per index, so 2.5 turrets activate indices 0, 1 and 2.
			if (i < numberOfTurrets) {
				MyTurrets[i].SetActive(true);
			} else {
				MyTurrets[i].SetActive(false);
			}
		}

		Leader = leader;

		NumberOfBossElements++;

		return MyFollowTransform;
	}

	public void KillWithPoints() {
		if (Sb) {
			Sb.ScoreKill();
		}
		Em.SetOffManyExplosions(ExplosionPoints);
		NumberOfBossElements--;
		myPool.FastDestroy(gameObject);
	}

	private void FixedUpdate() {
		CheckHealth();
		CheckForPositionUpdate(Time.fixedDeltaTime);

		UpdateTarget();
		RotateToTarget(Time.fixedDeltaTime);
	}

	private void CheckForPositionUpdate(float dt) {
		updatePositionTimer -= dt;
		// The timer resets to the full delay rather than carrying over the overshoot.
		if (updatePositionTimer < 0) {
			DropFollowPosition();
			updatePositionTimer = UpdatePositionDelay;
		}
	}

	public void UpdateTarget() {
		if (!Leader || Leader.Hm.CurrentHealth<=0) {
			// The dead leader is dropped, so its pooled object is not followed once another chain reuses it.
			Leader = null;
			tVec2.x = Tr.position.x - PlayerTransform.position.x;
			tVec2.y = Tr.position.y - PlayerTransform.position.y;
			// The target is the midpoint between the element and its offset from the player turned
			// 90 degrees clockwise about the player: a player at the origin and an element at (10,
			// 0) give a target of (5, -5).
			target.x = 0.5f * (Tr.position.x + tVec2.y + PlayerTransform.position.x);
			target.y = 0.5f * (Tr.position.y - tVec2.x + PlayerTransform.position.y);
		} else {
			target.x = Leader.MyFollowPosition.x;
			target.y = Leader.MyFollowPosition.y;
		}
	}

	public void RotateToTarget(float dt) {
		newRotation = HelperFunctions.RotationToTarget(target, Tr.position, Rb.rotation, Sm.RotationSpeed, dt);
		Sm.RotateTo(newRotation);
	}

	private void CheckHealth() {
		if (Hm.CurrentHealth <= 0) {
			KillWithPoints();
		}
	}

	private void DropFollowPosition() {
		// The point lies ahead by Velocity × BoostSpeed × half the delay, so a delay of 0.4 gives
		// a multiplier of 0.2.
		MyFollowPosition.x = Tr.position.x + Sm.Velocity.x * Sm.BoostSpeed * (0.5f * UpdatePositionDelay);
		MyFollowPosition.y = Tr.position.y + Sm.Velocity.y * Sm.BoostSpeed * (0.5f * UpdatePositionDelay);
	}
}

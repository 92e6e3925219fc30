/*
 * Awards Score to the object named Player once it is within 3 units, plays the pickup sound, hides
 * the mesh and stops its MovingObstacle, then destroys itself 2 seconds later. The check runs from
 * both FixedUpdate and Update, and Start must have found the player before the first check.
 */
using UnityEngine;
using System;

public class CollectableItem : MonoBehaviour {
	private Transform m_Player;
	private PlayerController m_PlayerController;
	public AudioSource m_PickupSound;
	public int Score;
	private bool m_WasPickedUp;
	private float m_DestroyTime;

	// Use this for initialization
	void Start () {
		m_Player = GameObject.Find ("Player").GetComponent<Transform> ();
		m_PlayerController = m_Player.gameObject.GetComponent<PlayerController> ();
		
	}
	
	void FixedUpdate () {
		if (m_WasPickedUp) {
			if (Time.time > m_DestroyTime) {
				Destroy (gameObject);
			}

			return;
		}

		if (Vector3.Magnitude (transform.position - m_Player.position) < 3f) {
			// Convert.ToUInt64 throws an OverflowException if Score is negative.
			m_PlayerController.Score += Convert.ToUInt64 (Score);
			m_PickupSound.Play ();

			// Disable, but for short time too...
			GetComponent<MeshRenderer>().enabled = false;
			GetComponent<MovingObstacle>().enabled = false;

			m_WasPickedUp = true;
			m_DestroyTime = Time.time + 2f;
		}
	}

	void Update() {
		FixedUpdate();
	}
}

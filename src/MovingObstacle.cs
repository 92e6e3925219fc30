using UnityEngine;

public class MovingObstacle : MonoBehaviour {
	private PlayerController m_Player;

	// Use this for initialization
	void Start () {
		m_Player = GameObject.Find ("Player").GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {
		float speed = m_Player.Speed;
		Vector3 pos = transform.position;
		// Moves toward negative z at the player's current speed and is removed once past z -20.
		pos.z -= speed * Time.deltaTime;
		transform.position = pos;
		if (pos.z < -20) 
			Destroy(this.gameObject);
	}
}

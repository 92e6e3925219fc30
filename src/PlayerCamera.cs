using UnityEngine;

public class PlayerCamera : MonoBehaviour {

	private Transform m_Player;
	private Vector3 m_StartPosition;

	// Use this for initialization
	void Start () {
		m_Player = GameObject.Find ("Player").GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.position;

		// Only x follows the player, eased at rate 5 per second; y and z keep their values.
		pos = Vector3.Lerp (pos, m_Player.position, Time.deltaTime * 5);

		pos.y = transform.position.y;
		pos.z = transform.position.z;

		transform.position = pos;
	}
}

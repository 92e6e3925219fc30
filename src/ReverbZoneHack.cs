using UnityEngine;

public class ReverbZoneHack : MonoBehaviour {

	private PlayerController m_Player;

	// Use this for initialization
	void Start () {
		m_Player = GameObject.Find ("Player").GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {
		// Distance is measured to the camera, not the player, and reverb is requested for this
		// frame only.
		if (Vector3.Magnitude (transform.position - m_Player.Camera.transform.position) < 15) {
			m_Player.enableReverb();
		}
	}
}

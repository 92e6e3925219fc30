using UnityEngine;

public class ForceField : MonoBehaviour {
	private Transform m_Player;

	// Use this for initialization
	void Start () {
		m_Player = GameObject.Find("Player").GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 PlayerPos = m_Player.position;
		// Only visible while the player is within 2 units, rechecked every frame.
		if( (transform.position-PlayerPos).magnitude < 2 )
		{
			Renderer renderer = GetComponent<Renderer>();
			renderer.enabled = true;
		}
		else
		{
			Renderer renderer = GetComponent<Renderer>();
			renderer.enabled = false;
		}
		
	}
}

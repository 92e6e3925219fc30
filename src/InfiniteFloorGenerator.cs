/*
 * Scrolls one floor object backward at the player's speed and wraps it every 20 units so it
 * appears endless.
 */
using UnityEngine;

[AddComponentMenu("Rendering/Infinite Floor Generator")]
public class InfiniteFloorGenerator : MonoBehaviour {
	[Tooltip("The instance of the floor that will be moved around.")]
	public Transform Floor;
	
	[Tooltip("The object that will be followed.")]
	public PlayerController Player;
	
	private PlayerController m_PlayerController;

	float distance;

	void Start () {
		
	}
	
	void Update () {
		Vector3 Pos = new Vector3();
		
		distance -= Player.Speed * Time.deltaTime;
		// distance only decreases, so the C# remainder lies in (-20, 0]; distance -47 gives -7,
		// placing the floor at z 373 before it wraps back to 380.
		Pos.z = distance % 20f;
		Pos.z += 380;

		Floor.transform.position = Pos;
	}

}

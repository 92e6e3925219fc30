using UnityEngine;

[AddComponentMenu("Physics/Limit Rotation")]
public class LimitRotation : MonoBehaviour {
	[Tooltip("Whether to freeze all rotation.")]
	public bool Freeze;

	Quaternion m_InitialRotation;

	// Use this for initialization
	void Start () {
		m_InitialRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		// Restores the rotation captured in Start; nothing is restored when Freeze is off.
		if (Freeze)
			transform.rotation = m_InitialRotation;
	}
}

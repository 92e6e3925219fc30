/*
 * Each frame, aligns this object's facing and up direction with m_Camera's rotation.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {
	public Camera m_Camera;

	void Update () {
		transform.LookAt (transform.position + m_Camera.transform.rotation * Vector3.back,
			m_Camera.transform.rotation * Vector3.up);
	}
}

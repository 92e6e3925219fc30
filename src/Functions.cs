/*
 * Extension and input helpers: one replaces a material's alpha, the other rescales the raw
 * movement axes around a dead zone.
 */
using UnityEngine;

public static class Functions {
	public static void ChangeAlpha(this Material mat, float alpha) {
		Color col = mat.color;
		Color newcol = new Color(col.r, col.g, col.b, alpha);
		mat.SetColor("_Color", newcol);
	}

	public const float AXIS_DEADZONE = 0.25f;

	public static Vector2 GetAxisDeadZone() {
		Vector2 dir = new Vector2( Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical") );
		if (dir.magnitude < AXIS_DEADZONE) {
			return Vector2.zero;
		} else {
			// Rescales so output begins at 0 at the dead-zone edge; magnitude 0.625 gives (0.625 -
			// 0.25) / 0.75 = 0.5.
			return dir.normalized * ((dir.magnitude - AXIS_DEADZONE) / (1-AXIS_DEADZONE));
		}
	}
}

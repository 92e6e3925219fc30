/*
 * Spawns obstacle blocks, collectable items, tunnel segments and guard rails at z 400, scheduled
 * by the player's travelled distance. Two separate thresholds, m_Time and m_TunnelTime, drive the
 * obstacle and item spawns and the tunnel and rail spawns independently.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour {
	private const float SPAWN_DISTANCE = 400f;

	public Transform PrefabObstacleBlock1;

	// Tunnels
	public Transform PrefabTunnel1;
	public Transform PrefabGuardRailL;
	public Transform PrefabGuardRailR;

	// Items
	public Transform PrefabItemNotepad;
	public Transform PrefabItemAVI;
	public Transform PrefabItemBLEND;
	public Transform PrefabItemPHP;
	public Transform PrefabItemWAV;

	/// <summary>
	/// Distance at which the next obstacle or item spawns; starting at 10 delays the first one by
	/// 10 units.
	/// </summary>
	private float m_Time;
	/// <summary>
	/// Distance at which the next tunnel run may begin; at its start value of 0, a run begins once
	/// the player's distance is positive.
	/// </summary>
	private float m_TunnelTime;
	private PlayerController m_Player;

	// Use this for initialization
	void Start () {
		m_Player = GameObject.Find ("Player").GetComponent<PlayerController> ();
		m_Time = 10;
	}
	
	void FixedUpdate () {
		if (m_Player.Distance > m_Time) {
			// Generate a new object.
			int randomValue = Random.Range (0, 4);
			// Integer Random.Range excludes its upper bound, so values 0 to 2 place a block in
			// lane x -5, 0 or 5, and 3 spawns an item instead.
			switch (randomValue) {
			case 0:
				Instantiate(PrefabObstacleBlock1, new Vector3 (-5, 1, SPAWN_DISTANCE), Quaternion.identity);
				break;
			case 1:
				Instantiate(PrefabObstacleBlock1, new Vector3 (0, 1, SPAWN_DISTANCE), Quaternion.identity);
				break;
			case 2:
				Instantiate(PrefabObstacleBlock1, new Vector3 (5, 1, SPAWN_DISTANCE), Quaternion.identity);
				break;
			case 3:
				randomValue = Random.Range(0, 5);
				// Notepad is only a default, because each value from 0 to 4 assigns a prefab
				// below.
				Transform item = PrefabItemNotepad;
				switch(randomValue) {
				// Sorry if this looks ugly...
				case 0: item = PrefabItemAVI;
					break;
				case 1: item = PrefabItemBLEND;
					break;
				case 2: item = PrefabItemNotepad;
					break;
				case 3: item = PrefabItemPHP;
					break;
				case 4: item = PrefabItemWAV;
					break;
				}

				randomValue = Random.Range(0, 3);
				switch (randomValue) {
				case 0:
					Instantiate(item, new Vector3 (-5, 1.5f, SPAWN_DISTANCE), Quaternion.identity);
					break;
				case 1:
					Instantiate(item, new Vector3 (0, 1.5f, SPAWN_DISTANCE), Quaternion.identity);
					break;
				case 2:
					Instantiate(item, new Vector3 (5, 1.5f, SPAWN_DISTANCE), Quaternion.identity);
					break;
				}
				break;
			}

			// Set a new time.
			m_Time = m_Player.Distance + 50;
		}

		// Spawn tunnels
		if (m_Player.Distance > m_TunnelTime) {
			
			float tunnelTime = m_Player.Distance;

			// Random.Range is drawn again on every loop test, so the run length is not one draw
			// between 12 and 31.
			for(int i = 0; i < Random.Range (12, 32); i++) {
				Instantiate(PrefabTunnel1, new Vector3 (0, -0.5f, SPAWN_DISTANCE + (i*(19.84f)) ), Quaternion.Euler(-90, 90, 0));

				// Segments are 19.84 units apart; after the loop m_TunnelTime is the current
				// distance plus the run length, e.g. 12 segments give distance + 238.08.
				m_TunnelTime = m_Player.Distance + 19.84f + (i*(19.84f));
			}

			// tunnelTime now holds the run's length, which offsets the rails past the last tunnel
			// segment.
			tunnelTime = m_TunnelTime - tunnelTime;

			// Add guard rails?
			int randomValue = Random.Range (0, 3);
			// One chance in three of 1 to 63 rail pairs, each pushing the next tunnel run back 16
			// units; otherwise the next run waits 512 to 2032 units.
			if (randomValue == 1) {
				int bits = Random.Range (1, 64);
				for(int i = 0; i < bits; i++) {
					Instantiate(PrefabGuardRailL, new Vector3 (-9.8f, 1, SPAWN_DISTANCE + (tunnelTime) + (i*16f) - 1.9f), Quaternion.Euler(-90, -90, 0));
					Instantiate(PrefabGuardRailR, new Vector3 (9.8f, 1, SPAWN_DISTANCE + (tunnelTime) + (i*16f) - 1.9f), Quaternion.Euler(-90, 90, 0));

					m_TunnelTime += 16f;
				}
			} else {
				// Just hold the time for a while.
				m_TunnelTime += 16f * Random.Range(32, 128);
			}
		}
	}
}

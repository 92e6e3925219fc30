/*
 * Drives the player's vehicle: FixedUpdate eases speed toward a maximum with a turbo multiplier,
 * accumulates distance and score, and turns steering input into sideways velocity held inside x
 * ±6.7. The first collision stops all of this, hides the vehicle, spawns an explosion and hands
 * the score to the ScoreBoard. Other scripts read Speed and Distance to scroll the world and
 * schedule spawns, and something must call enableReverb every frame to keep the camera's reverb
 * zone on.
 */
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour {
	// Let's set a max speed, which is MPH? I'm not 100% sure.
	private const float MAX_SPEED = 150;
	/// <summary>
	/// m_TurboSpeed is clamped between 1 and this value, so turbo at most doubles speed.
	/// </summary>
	private const float MAX_TURBO_SPEED = 2;
	private float m_TurboSpeed = 1;

	// Acceleration
	private const float ACC_TIME = 10;
	/// <summary>
	/// A 0 to 1 acceleration factor eased toward 1 each physics step, not a time.
	/// </summary>
	private float m_AccTimeStart;
	
	// Panning
	private const float PAN_SPEED = 90;
	private const float MAX_PAN_SPEED = 20;
	private float m_PanSpeed;
	
	// Current speed/distance
	private float m_Speed;
	private float m_Distance;
	private float m_DistancePrevious;

	private bool m_TurboEnabled;

	public AudioSource SoundEngine;
	private Rigidbody m_Body;
	private Transform m_Anim;
	private GameObject m_Camera;
	private AudioReverbZone m_ReverbZone;
	private bool m_HasCollided;

	public Texture SpeedometerTexture;
	public Texture SpeedometerCursorTexture;
	public Texture DistanceMeterTexture;
	public Transform Explosion;
	public AudioSource ExplosionSound;

	private ulong m_Score;
	private ScoreBoard m_ScoreBoard;
	private GUIStyle m_SpeedCounterStyle;

	public float Speed {
		get {
			return m_Speed;
		}
	}

	public float Distance {
		get {
			return m_Distance;
		}
	}

	public GameObject Camera {
		get {
			return m_Camera;
		}
	}

	/// <summary>
	/// Settable so CollectableItem can add its bonus; FixedUpdate also adds the rounded-up distance
	/// travelled each step.
	/// </summary>
	public ulong Score {
		get {
			return m_Score;
		}
		set {
			m_Score=value;
		}
	}

	// Use this for initialization
	void Start () {
		m_AccTimeStart = 0;
		m_Body = GetComponent<Rigidbody> ();
		m_Anim = transform.Find("vehicle_base");
		m_Camera = GameObject.Find ("Main Camera");
		m_ReverbZone = m_Camera.GetComponent<AudioReverbZone>();
		SoundEngine.Play ();

		// Set the styles
		m_SpeedCounterStyle = new GUIStyle ();
		m_SpeedCounterStyle.fontSize = 32;
		m_SpeedCounterStyle.fontStyle = FontStyle.BoldAndItalic;
		m_SpeedCounterStyle.normal.textColor = Color.white;

		// Requires a GameController object with a ScoreBoard, which OnCollisionEnter later sends
		// the final score to.
		m_ScoreBoard = GameObject.Find ("GameController").GetComponent<ScoreBoard> ();
		m_ScoreBoard.OnClose += new ScoreBoard.OnCloseEventHandler (GameCommands.ScoreboardOnClose);
	}

	/// <summary>
	/// Frame in which enableReverb was last called; Update turns the zone off on any other frame.
	/// </summary>
	private int m_lastReverbFrame = 0;
	public void enableReverb() {
		m_ReverbZone.enabled = true;
		m_lastReverbFrame = Time.frameCount;
	}

	// Checks if the car is up against the edge/wall.
	// Glitching fix, probably because of the animation clip.
	void Update () {
		if (m_lastReverbFrame != Time.frameCount)
			m_ReverbZone.enabled = false;
		
		// Clamping here as well holds the car at the road edge between physics steps.
		if (!m_HasCollided) {
			if (m_Body.transform.position.x < -6.7f) {
				Vector3 pos = m_Body.transform.position;
				pos.x = -6.7f;
				m_Body.transform.position = pos;
			}
			if (m_Body.transform.position.x > 6.7f) {
				Vector3 pos = m_Body.transform.position;
				pos.x = 6.7f;
				m_Body.transform.position = pos;
			}
		}
	}

	void FixedUpdate () {
		if (!m_HasCollided) {
			// Get velocity
			Vector3 velocity = m_Body.velocity;

			// Increment speed over acceleration time
			m_DistancePrevious = m_Distance;
			// Each step closes a deltaTime/10 fraction of the gap to 1; with a 0.02 s step the
			// first step gives 0.002, so speed approaches MAX_SPEED exponentially.
			m_AccTimeStart = Mathf.Lerp(m_AccTimeStart, 1, Time.deltaTime / ACC_TIME);
			// Uses the previous step's turbo multiplier, since m_TurboSpeed is only updated below.
			m_Speed = m_AccTimeStart * (MAX_SPEED * m_TurboSpeed);
			m_Distance += m_Speed * Time.deltaTime;

			// Holding turbo raises the multiplier by 1 per second, reaching 2 after one second;
			// releasing eases it back toward 1, and the clamp below keeps it in 1 to 2 either way.
			m_TurboEnabled = Input.GetButton("Turbo");
			if (m_TurboEnabled)
				m_TurboSpeed += Time.deltaTime;
			else
				m_TurboSpeed = Mathf.Lerp(m_TurboSpeed, 1, Time.deltaTime / 2);

			m_TurboSpeed = Mathf.Clamp(m_TurboSpeed, 1, MAX_TURBO_SPEED);

			// Pan
			Vector2 dir = Functions.GetAxisDeadZone();
			// Input accelerates sideways speed at 90 units/s² up to ±20; with x = 1 it reaches 20
			// in about 0.22 s.
			m_PanSpeed = Mathf.Clamp (m_PanSpeed + PAN_SPEED * dir.x * Time.deltaTime, -MAX_PAN_SPEED, MAX_PAN_SPEED);

			// if the player stops pushing the stick/movement keys
			// move back to original(i.e. straight) position..
			if(dir.x==0) {
				// With no input, sideways speed decays by 90 per second, and the clamp stops it at
				// 0 instead of overshooting.
				if(m_PanSpeed<0) {
					m_PanSpeed=Mathf.Clamp(m_PanSpeed+PAN_SPEED*Time.deltaTime, -MAX_PAN_SPEED, 0);
				}
				if(m_PanSpeed>0) {
					m_PanSpeed=Mathf.Clamp(m_PanSpeed-PAN_SPEED*Time.deltaTime, 0, MAX_PAN_SPEED);
				}
			}

			velocity.x = m_PanSpeed;

			// At a road edge the position is pinned and sideways velocity zeroed so the body
			// cannot push past ±6.7.
			if (m_Body.transform.position.x < -6.7f) {
				Vector3 pos = m_Body.transform.position;
				pos.x = -6.7f;
				m_Body.transform.position = pos;

				velocity.x = 0;
			}
			if (m_Body.transform.position.x > 6.7f) {
				Vector3 pos = m_Body.transform.position;
				pos.x = 6.7f;
				m_Body.transform.position = pos;

				velocity.x = 0;
			}

			// Rotate  car sprite
			Vector3 rot = m_Anim.localEulerAngles;
			rot.x = 0;
			// Yaws the model by twice the sideways speed in degrees, so at most ±40.
			rot.y = (m_PanSpeed * 2);
			rot.z = 0;
			m_Anim.localEulerAngles = rot;

			// Set velocity.
			m_Body.velocity = velocity;

			// Increment engine pitch.
			SoundEngine.pitch = 1 + (m_Speed / MAX_SPEED) + (Mathf.Abs (m_PanSpeed) / 50);

			// Increment score
			Score += Convert.ToUInt64 (Mathf.Ceil (m_Distance - m_DistancePrevious));
		}
	}

	/// <summary>
	/// Only the first collision counts: m_HasCollided stops FixedUpdate and Update from moving the
	/// car, and later collisions return early.
	/// </summary>
	void OnCollisionEnter (Collision collision)
	{
		if (m_HasCollided) {
			return;
		}

		m_HasCollided = true;

		// Stop playing engine sound..
		SoundEngine.Stop ();

		// Disable vehicle rendering.
		m_Anim.GetComponent<Renderer>().enabled = false;
		// The plates renderer is found as a sibling under the model's parent.
		m_Anim.parent.FindChild("vehicle_plates").GetComponent<Renderer>().enabled = false;

		// Instantiate explosion
		Instantiate (Explosion, m_Anim.position, Quaternion.identity);
		ExplosionSound.Play ();

		// Freeze things.
		m_Body.constraints = RigidbodyConstraints.FreezeAll;
		// Zeroing speed stops readers of Speed, such as the floor scroller and MovingObstacle,
		// from scrolling further.
		m_Speed = 0;

		// Send the score..
		m_ScoreBoard.Score = m_Score;
		// The OnClose handler added in Start loads the menu scene when the scoreboard raises that
		// event.
		m_ScoreBoard.Show (true);
	}

	void OnGUI () {
		// Speedometer
		GUI.DrawTexture (new Rect(Screen.width - 256, Screen.height - 256, 256, 256), SpeedometerTexture);
		// Maps speed to a needle angle: 0 gives -135°, MAX_SPEED 150 gives -52.5°, and 300 would
		// give 30°.
		float speedCursorRot = -135 + ((m_Speed / 300f) * 165);
		Matrix4x4 origMatrix = GUI.matrix;
		GUIUtility.RotateAroundPivot (speedCursorRot, new Vector2 (Screen.width - 124 + 66, Screen.height - 93));
		GUI.DrawTexture (new Rect(Screen.width - 124, Screen.height - 256, 128, 256), SpeedometerCursorTexture);
		// Restoring the matrix confines the rotation to the needle texture.
		GUI.matrix = origMatrix;

		// Distance meter
		GUI.DrawTexture (new Rect(-10, Screen.height-64, 416,64), DistanceMeterTexture);

		// Score
		GUI.Label (new Rect(88, Screen.height - 50, 100, 50), "" + m_Score.ToString().PadLeft(8, '0') + " MBit", m_SpeedCounterStyle);
	}
}

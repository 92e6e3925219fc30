/*
 * Runs the title scene. The Player object bobs in place until any key other than a left click is
 * pressed; then it is pushed forward along z while the engine pitch rises. Once it passes z 11,
 * the scene that was loading in the background is activated. The scene also shows the saved
 * scoreboard and, once per process, fetches a remote version string, offering an update button
 * when it differs from GAME_VERSION.
 */
using UnityEngine;
using System.Collections;
using System.Net;

public class TitleScreen : MonoBehaviour 
{
	const string GAME_VERSION = "1.0.0";
	
	ScoreBoard m_ScoreBoard;
	
	public Transform Player;
	
	float m_Hover = 0;
	
	/// <summary>
	/// Static fields persist across scene reloads, so the download runs once and its result stays
	/// available.
	/// </summary>
	static bool ms_CheckForUpdates = true;
	static string ms_LiveVersion = GAME_VERSION;
	
	GUIStyle m_SPressKey;
	
	void Start()
	{
		m_ScoreBoard = GetComponent<ScoreBoard>();
		m_ScoreBoard.Show(false);
		
		m_PlayerEngine = GameObject.Find("Player").GetComponent<AudioSource>();
		m_PlayerBody = m_PlayerEngine.GetComponent<Rigidbody>();
		
		m_Hover = 0;

		m_SPressKey = new GUIStyle();
		m_SPressKey.fontSize = 48;
		m_SPressKey.fontStyle = FontStyle.BoldAndItalic;
		m_SPressKey.normal.textColor = Color.white;
		
		// The scene loads in the background but stays inactive until Update sets
		// allowSceneActivation.
		StartCoroutine("LoadLevel");
		
		if(ms_CheckForUpdates)
		{
			ms_CheckForUpdates = false;
			UpdateCheck();
		}
	}
	
	void UpdateCheck()
	{
		WebClient wc = new WebClient();
		
		wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler((sender, e) => 
		{
			// On failure or cancel, ms_LiveVersion keeps GAME_VERSION and no update button
			// appears. Otherwise the downloaded text is compared verbatim.
			if(e.Error != null || e.Cancelled)
			{
				return;
			}
			
			lock (ms_LiveVersion)
		 	{					
				ms_LiveVersion = e.Result;
			}
		});
			
		wc.DownloadStringAsync(new System.Uri("http://updates.example/live/peridot/update.php"));
	}
	
	IEnumerator LoadLevel()
	{
		async = Application.LoadLevelAsync("Scene_Test");
		async.allowSceneActivation = false;
		yield return async;
	}
	
	AudioSource m_PlayerEngine;
	Rigidbody m_PlayerBody;
	
	float m_PlayerSpeed = 0;

	bool m_ButtonPressed = false;
	
	AsyncOperation async;
	
	void Update()
	{	
		if(!m_ButtonPressed)
		{
			// Idle bob: x and z stay within ±0.1, and y stays between 0.5 and 0.6.
			Player.position = new Vector3(Mathf.Sin(Time.time / 10f) / 10, 0.5f + (Mathf.Abs(Mathf.Cos(Time.time / 10f) / 10)), Mathf.Sin(Time.time / 100f) / 10);
			
			// Left clicks are ignored so clicking the X or update buttons does not start the run.
			if(Input.anyKey && !(Input.GetKey(KeyCode.Mouse0)))
			{
				m_ButtonPressed = true;
				m_PlayerEngine.pitch = 0.5f;
				m_PlayerEngine.Play();
			}
		}
		else
		{
			m_PlayerBody.AddForce(0, 0, m_PlayerSpeed);
			
			if(Player.position.z < 11)
			{
				// Speed grows 20 per second, so pitch goes from 0.5 to 0.75 at speed 10 and to 1.0
				// after one second.
				m_PlayerEngine.pitch = 0.5f + ((m_PlayerSpeed / 20) * 0.5f);
			}
		}
		
		if(Player.position.z > 11)
		{
			async.allowSceneActivation = true;
		}
		
		m_Hover += Time.deltaTime;
		
		if(m_ButtonPressed)
		{	
			if(Player.position.z < 11)
			{
				m_PlayerSpeed += Time.deltaTime * 20;
			}
		}
	}
	
	public void OnGUI()
	{
		if(m_ButtonPressed)
		{
			return;
		}
		
		GUI.Label(new Rect(Screen.width - 400, (Screen.height - 100) + (Mathf.Sin(m_Hover)*4), 300, 100), "Press Any Key", m_SPressKey);
		
		if(GUI.Button(new Rect(Screen.width - 40, 0, 40, 40), "X"))
		{
			Application.Quit();
		}
		lock (ms_LiveVersion)
		{
			if(ms_LiveVersion != GAME_VERSION && GUI.Button(new Rect(20, (Screen.height - 120) + (Mathf.Sin(m_Hover)*8), 300, 100), "UPDATE AVAILABLE\nVersion: "+ ms_LiveVersion))
			{
				Application.OpenURL("http://updates.example/");
			}
		}
	}
}

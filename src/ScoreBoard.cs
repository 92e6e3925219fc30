/*
 * Keeps a ten-entry high score table in PlayerPrefs under indexed keys and draws it with IMGUI.
 * Show reloads the table from PlayerPrefs and checks whether the current Score beats any stored
 * entry. OnGUI then draws either the plain list or a centred modal window. The window asks for a
 * name when the score qualifies, saves the table on Save or Close, and raises OnClose. Set Score
 * before calling Show, because the high score check runs inside Show; OnGUI also needs the table
 * that Show loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScoreBoard : MonoBehaviour
{
	public delegate void OnCloseEventHandler();
    public event OnCloseEventHandler OnClose;
	
	GUIStyle SScoreEntry;
	
	bool m_Enabled = false;
	public bool Enabled
	{
		get { return m_Enabled; }
		set { m_Enabled = value; }
	}
	
	ulong m_Score = 0;
	public ulong Score
	{
		get { return m_Score; }
		set { m_Score = value; }
	}
	
	private bool m_IsNewScore = false;
	
	void Start()
	{
		SScoreEntry = new GUIStyle();
		SScoreEntry.fontSize = 16;
		SScoreEntry.fontStyle = FontStyle.BoldAndItalic;
		SScoreEntry.normal.textColor = Color.white;
	}
	
	/// <summary>
	/// newScore chooses the modal window over the plain list. The high score check is strict, so a
	/// score that only ties an entry does not qualify.
	/// </summary>
	public void Show(bool newScore)
	{
		m_IsNewScore = newScore;
		
		m_Enabled = true;
		
		UpdateScores();
		
		m_TextField_UserName = string.Empty;
		m_IsHighScore = false;
	
		for(int i = 0;i <= 9;i++)
		{
			if(m_Score > m_Scores[i].Value64)
			{
				m_IsHighScore = true;
				break;
			}
		}
	}
	
	private struct ScoreStruct
	{
		string m_Value;
		string m_Name;
		
		public ScoreStruct(string value, string name)
		{
			m_Value = value;
			m_Name = name;
		}
		
		public string Name
		{
			get { return m_Name; }	
		}
		public string Value
		{
			get { return m_Value; }	
		}
		public ulong Value64
		{
			get { return Convert.ToUInt64(m_Value); }	
		}
	}
	
	private List<ScoreStruct> m_Scores;
	
	public void OnGUI () 
	{
		if(!m_Enabled)
		{
			return;
		}
		
		float w = 400, h = 400;
		// Centres the 400x400 window; on a 1920x1080 screen, x is 760 and y is 340.
		float x = Screen.width/2 - w/2, y = Screen.height/2 - h/2;
		
		if(m_IsNewScore)
		{
			GUI.ModalWindow(0, new Rect(x, y, w, h), WindowFunction, "ScoreBoard");
		}
		else
		{
			RenderScores();	
		}
	}
	
	private string m_TextField_UserName;
	private bool m_IsHighScore;
	
	private void UpdateScores()
	{
		m_Scores = new List<ScoreStruct>();
		
		for(int i = 0;i <= 9;i++)
		{
			string scorePref = "scoreboard_score" + i.ToString();
			string namePref = "scoreboard_uname" + i.ToString();
			
			// Missing keys fall back to "0" and "Noone", so a fresh install shows ten zero-score
			// entries.
			m_Scores.Add(new ScoreStruct(PlayerPrefs.GetString(scorePref, "0"), PlayerPrefs.GetString(namePref, "Noone")));
		}
	}
	
	private void RenderScores()
	{
		for(int i = 1; i <= 10;i++)
		{
			// Rows sit 25px apart starting at y 45. Rank is padded to two digits and the value to
			// eight, so rank 3 with 1500 reads "03. 00001500 - name".
			GUI.Label(new Rect(20, (20+(25*i)), 360, 50), i.ToString().PadLeft(2, '0') + ". " + m_Scores[i-1].Value.PadLeft(8, '0') + " - " + m_Scores[i-1].Name, SScoreEntry);
		}
	}
	
	private void SaveScore()
	{
		// Stored entries run from highest to lowest. The new score goes in before the first
		// smaller one, making eleven entries, and only the first ten are written back, so the last
		// one drops off. When nothing is smaller, the same ten are written back unchanged.
		for(int i = 0;i <= 9;i++)
		{					
			if(m_Score > m_Scores[i].Value64)
			{
				m_Scores.Insert(i, new ScoreStruct(m_Score.ToString(), m_TextField_UserName));
				break;
			}
		}
		
		for(int i = 0;i <= 9;i++)
		{
			string scorePref = "scoreboard_score" + i.ToString();
			string namePref = "scoreboard_uname" + i.ToString();
			
			PlayerPrefs.SetString(scorePref,m_Scores[i].Value);
			PlayerPrefs.SetString(namePref, m_Scores[i].Name);
		}
	}
	
    void WindowFunction (int id) 
	{
		float w = 400, h = 400;
		
		if(m_IsHighScore)
		{
			GUI.SetNextControlName ("InputField");
			
			m_TextField_UserName = GUI.TextField(new Rect(20, h - 100, w - 40, 20), m_TextField_UserName, 32);
        	GUI.FocusControl ("InputField");
		}
		
		GUI.enabled = true;
		
		// Disables the button while the name is blank. The Return shortcut also checks
		// GUI.enabled, so Enter cannot save a blank name either.
		if(m_TextField_UserName.Trim() == string.Empty && m_IsHighScore)
		{
			GUI.enabled = false;
		}
		
		if( GUI.Button(new Rect(20, h - 50, 360, 40), m_IsHighScore ? "Save Highscore" : "Close") || (GUI.enabled && Input.GetKey(KeyCode.Return)) )
		{
			m_Enabled = false;
			
			SaveScore();
			
			if(OnClose != null)
			{
				OnClose();
			}
		}
		
		// Re-enabled so the score labels drawn next are not greyed out.
		GUI.enabled = true;

		RenderScores();
    }

}

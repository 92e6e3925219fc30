/*
 * Loads the menu scene on Escape, and exposes the same load as a static handler for the scoreboard
 * closing.
 */
using UnityEngine;

public class GameCommands : MonoBehaviour {
	public GameCommands ()
	{
	}
	
	void Start ()
	{

	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel("Scene_Menu");
		}
	
		
	}


	public static void ScoreboardOnClose()
	{
		Application.LoadLevel("Scene_Menu");
	}
}

/*
 * Runs the game's scripts on the host engine and checks what a user would see: GUI lines, the log,
 * object positions and the PlayerPrefs file. Engine, Input and PlayerPrefs keep their state in
 * static members and one shared file, so parallel runs are switched off for the assembly. The
 * constructor resets the log, the quit flag, the held keys and the prefs file before each test.
 * Helpers look objects up by name in the loaded scene, so Engine.Load must come first. Spawn
 * copies the ObstacleGenerator's prefabs into the scene to set up a case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds a scene with the start's builders and drives it frame by frame as a user does.
public class GameTests
{
	/// <summary>
	/// Engine.Log is pointed here, so the tests read the load, play, stop and quit lines in order.
	/// </summary>
	readonly List<string> m_Log = new List<string>();

	public GameTests()
	{
		Scenes.Register();
		Engine.Log = m_Log.Add;
		Engine.HasQuit = false;
		// Input is static, so a key held by an earlier test, such as the Mouse0 that Click holds,
		// would carry over.
		foreach (string name in new[] { "Space", "Mouse0", "Escape", "Return", "Turbo", "Horizontal" })
			Input.Release(name);
		// File.Delete does nothing when the file is missing; with no file every table entry falls
		// back to the scripts' defaults.
		File.Delete("PlayerPrefs.txt");
	}

	static void Run(int frames)
	{
		for (; frames > 0; frames--)
			Engine.Frame();
	}

	static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	static Transform Player { get { return GameObject.Find("Player").transform; } }
	static PlayerController Car { get { return Get<PlayerController>("Player"); } }
	/// <summary>
	/// Reads the turn from a line such as "SpeedometerCursor turned 12.3", split into three words;
	/// Single throws unless exactly one cursor line was drawn.
	/// </summary>
	static float Angle() { return float.Parse(Engine.Lines.Single(l => l.StartsWith("SpeedometerCursor")).Split(' ')[2]); }

	static Transform Spawn(Func<ObstacleGenerator, Transform> prefab, float x, float y, float z)
	{
		// Instantiate of a prefab's transform returns the clone's transform, already in the scene
		// at the given position.
		return UnityEngine.Object.Instantiate(prefab(Get<ObstacleGenerator>("GameController")), new Vector3(x, y, z), Quaternion.identity);
	}

	[Fact]
	public void TitleShowsTheTableAndTheCraftHovers()
	{
		Engine.Load("Scene_Menu");
		Run(1);
		Vector3 start = Player.position;
		// The first frame draws the title, the close button and the ten default table rows.
		Assert.Equal(new[] { "Press Any Key", "[X]", "01. 00000000 - Noone" }, Engine.Lines.Take(3));
		Assert.Equal("10. 00000000 - Noone", Engine.Lines.Last());
		Run(100);
		Assert.InRange(Player.position.y, 0.5f, 0.6f);
		Assert.NotEqual(start.x, Player.position.x);
	}

	[Fact]
	public void AnyKeyButAClickLaunchesTheCraftIntoTheRace()
	{
		Engine.Load("Scene_Menu");
		// Twenty frames with the mouse held leave the title up, so a click doesn't count as any
		// key.
		Input.Hold("Mouse0");
		Run(20);
		Input.Release("Mouse0");
		Assert.Contains("Press Any Key", Engine.Lines);
		Input.Hold("Space");
		Run(60);
		// Sixty frames after Space the log still holds only the menu load and the engine sound, so
		// the race hasn't loaded yet.
		Assert.Equal(new[] { "load Scene_Menu", "play Player engine" }, m_Log);
		Assert.InRange(Player.position.z, 1, 11);
		Run(40);
		Assert.Contains("load Scene_Test", m_Log);
		Assert.NotNull(GameObject.Find("Main Camera"));
	}

	[Fact]
	public void TheXButtonQuits()
	{
		Engine.Load("Scene_Menu");
		// The [X] button returns true in the next frame's OnGUI, because its caption starts with
		// "X".
		Engine.Click("X");
		Run(1);
		Assert.True(Engine.HasQuit);
		Assert.Equal("quit", m_Log.Last());
	}

	[Fact]
	public void TheCarSpeedsUpAndScoresWithDistance()
	{
		Engine.Load("Scene_Test");
		Run(100);
		float angle = Angle();
		Run(150);
		// The first reading is at least -134.9 degrees and the needle turned by one degree or more
		// over the next 150 frames.
		Assert.InRange(angle, -134.9f, Angle() - 1);
		// The score is drawn as eight zero-padded digits.
		Assert.Contains(Car.Score.ToString("D8") + " MBit", Engine.Lines);
		Assert.InRange(Car.Score, (ulong)Car.Distance, (ulong)Car.Distance + 250);
		Assert.True(Car.SoundEngine.isPlaying);
		Assert.True(Car.SoundEngine.pitch > 1);
	}

	/// <summary>
	/// Full left and right stop at the same distance on each side; 0.2 falls inside the dead zone,
	/// so the car stays at x 0.
	/// </summary>
	[Theory]
	[InlineData(1, 6.7f)]
	[InlineData(-1, -6.7f)]
	[InlineData(0.2f, 0)]
	public void SteeringStopsAtTheWallsAndIgnoresTheDeadZone(float axis, float x)
	{
		Engine.Load("Scene_Test");
		Input.Hold("Horizontal", axis);
		Run(100);
		Assert.Equal(x, Player.position.x, 3);
		Input.Release("Horizontal");
		Run(25);
		// Twenty-five frames after letting go, the base's yaw is back to zero.
		Assert.Equal(0, Player.Find("vehicle_base").localEulerAngles.y);
	}

	[Fact]
	public void TheDeadZoneRescalesFromItsEdge()
	{
		Input.Hold("Horizontal", 0.625f);
		Assert.Equal(0.5f, Functions.GetAxisDeadZone().x, 4);
	}

	[Fact]
	public void TurboRaisesTheSpeedUpToTwice()
	{
		Engine.Load("Scene_Test");
		Run(150);
		float plain = Car.Speed;
		Engine.Load("Scene_Test");
		Input.Hold("Turbo");
		Run(150);
		// The upper bound has a small margin over 2 for float rounding.
		Assert.InRange(Car.Speed / plain, 1.5f, 2.0001f);
	}

	[Fact]
	public void EscapeReturnsToTheTitle()
	{
		Engine.Load("Scene_Test");
		Run(10);
		// GetKeyDown sees Escape only in this frame, since presses are cleared at the end of each
		// frame; after the next frame the menu has loaded and drawn its title.
		Input.Hold("Escape");
		Run(1);
		Input.Release("Escape");
		Run(1);
		Assert.Equal("load Scene_Menu", m_Log.Last());
		Assert.Contains("Press Any Key", Engine.Lines);
	}

	[Fact]
	public void TheTrackSpawnsInLanesScrollsTowardTheCarAndLeaves()
	{
		Engine.Load("Scene_Test");
		// Between the lanes, so that no block hits the car.
		Player.position = new Vector3(2.5f, 0.5f, 0);
		float nearest = 400;
		for (int frame = 0; frame < 600; frame++) {
			Dictionary<Transform, float> before = Moving().ToDictionary(t => t, t => t.position.z);
			Run(1);
			float step = Car.Speed * Time.deltaTime;
			foreach (Transform t in Moving().Where(t => t.GetComponent<MovingObstacle>().enabled)) {
				if (before.TryGetValue(t, out float z)) {
					Assert.Equal(z - step, t.position.z);
				} else if (t.GetComponent<BoxCollider>() != null || t.GetComponent<CollectableItem>() != null) {
					// New pieces appear at z 400 and have already moved one step in their first
					// frame.
					Assert.Equal(400 - step, t.position.z);
					Assert.Contains(t.position.x, new[] { -5f, 0, 5 });
				}
				nearest = Math.Min(nearest, t.position.z);
			}
			Assert.InRange(nearest, -20, 400);
			Assert.InRange(GameObject.Find("Floor").transform.position.z, 360, 380);
		}
		// After 600 frames pieces have passed the car, and none got further behind it than -20.
		Assert.InRange(nearest, -20, -14);
		Assert.Contains(Engine.Objects, o => o.name == "ObstacleBlock1(Clone)");
	}

	static IEnumerable<Transform> Moving()
	{
		return Engine.Objects.Where(o => o.GetComponent<MovingObstacle>() != null).Select(o => o.transform);
	}

	[Fact]
	public void AnItemWithinThreeUnitsIsPickedUpAndLeavesTwoSecondsLater()
	{
		Engine.Load("Scene_Test");
		Run(1);
		Transform near = Spawn(g => g.PrefabItemAVI, 0, 1.5f, 2.5f);
		Transform far = Spawn(g => g.PrefabItemPHP, 0, 1.5f, 3.2f);
		ulong score = Car.Score;
		Run(1);
		// The distance adds 1 in this frame.
		Assert.Equal(score + 700 + 1, Car.Score);
		Assert.Equal("play AVI(Clone) pickup", m_Log.Last());
		Assert.False(near.GetComponent<MeshRenderer>().enabled);
		Assert.False(near.GetComponent<MovingObstacle>().enabled);
		Assert.True(far.GetComponent<MeshRenderer>().enabled);
		// Two seconds are 100 frames of 0.02 s: 99 frames after the pickup, counting its own
		// frame, the item is still in the scene; three frames later it has gone.
		Run(98);
		Assert.Contains(near.gameObject, Engine.Objects);
		Run(3);
		Assert.DoesNotContain(near.gameObject, Engine.Objects);
	}

	[Fact]
	public void TunnelsForceFieldsTheCameraAndBillboardsFollowTheCar()
	{
		Engine.Load("Scene_Test");
		Run(1);
		AudioReverbZone reverb = Get<AudioReverbZone>("Main Camera");
		Transform tunnel = Spawn(g => g.PrefabTunnel1, 0, -0.5f, 5);
		Transform item = Spawn(g => g.PrefabItemWAV, 5, 1.5f, 50);
		// In the right lane, 3 units from the right wall's field.
		Player.position = new Vector3(5, 0.5f, 0);
		Run(1);
		IEnumerable<bool> fields = Engine.Objects.Where(o => o.name == "ForceField").Select(o => o.GetComponent<MeshRenderer>().enabled);
		// With the car 3 units from the right field, both fields are hidden.
		Assert.Equal(new[] { false, false }, fields);
		Assert.True(reverb.enabled);
		// The billboard's forward points down -z, back toward the camera.
		Assert.Equal(-1, (item.rotation * new Vector3(0, 0, 1)).z, 4);

		tunnel.position = new Vector3(0, -0.5f, 100);
		Player.rotation = Quaternion.Euler(0, 30, 0);
		Input.Hold("Horizontal", 1);
		Run(100);
		Assert.False(reverb.enabled);
		// The fields were created left first, so after steering right only the right field at x 8
		// shows.
		Assert.Equal(new[] { false, true }, fields);
		Vector3 camera = GameObject.Find("Main Camera").transform.position;
		Assert.InRange(camera.x, 6.6f, 6.7f);
		// Height and depth stay where Scenes placed the camera.
		Assert.Equal((3f, -7f), (camera.y, camera.z));
		Assert.Equal(Quaternion.identity, Player.rotation);
	}

	[Fact]
	public void OnlyTheFirstCrashExplodesStopsTheWorldAndOpensTheScoreBoard()
	{
		Engine.Load("Scene_Test");
		Run(50);
		// At (0, 1, 3) the block overlaps the car at (0, 0.5, 0): the gaps 0, 0.5 and 3 are each
		// under the reaches 2, 1.5 and 4.
		Transform block = Spawn(g => g.PrefabObstacleBlock1, 0, 1, 3);
		Run(1);
		Assert.Equal(Player.position, GameObject.Find("Explosion(Clone)").transform.position);
		Assert.False(Car.SoundEngine.isPlaying);
		Assert.True(Car.ExplosionSound.isPlaying);
		Assert.False(Player.Find("vehicle_base").GetComponent<Renderer>().enabled);
		Assert.False(Player.Find("vehicle_plates").GetComponent<Renderer>().enabled);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Get<Rigidbody>("Player").constraints);
		Assert.Contains("ScoreBoard", Engine.Lines);

		Vector3 stopped = block.position;
		// A second block that also overlaps the car makes no second explosion.
		Spawn(g => g.PrefabObstacleBlock1, 0, 1, 0);
		Run(10);
		Assert.Equal(stopped, block.position);
		Assert.Single(Engine.Objects, o => o.name == "Explosion(Clone)");
		Assert.Single(m_Log, l => l == "play Player explosion");
	}

	static void Table(params int[] scores)
	{
		for (int i = 0; i < 10; i++) {
			// Each SetString rereads and rewrites the whole file, so filling the table rewrites it
			// twenty times.
			PlayerPrefs.SetString("scoreboard_score" + i, scores[i].ToString());
			PlayerPrefs.SetString("scoreboard_uname" + i, "P" + i);
		}
	}

	void Crash(ulong score)
	{
		Engine.Load("Scene_Test");
		Run(1);
		Car.Score = score;
		Spawn(g => g.PrefabObstacleBlock1, 0, 1, 3);
		Run(1);
		Assert.Contains("ScoreBoard", Engine.Lines);
	}

	[Fact]
	public void AHighScoreNeedsANameAndTakesItsPlaceInTheTable()
	{
		Table(900, 400, 90, 80, 70, 60, 50, 40, 30, 20);
		// The distance of the crash frame adds 1.
		Crash(500);
		// An empty name field is drawn as "||".
		Assert.Contains("||", Engine.Lines);
		Assert.Contains("[Save Highscore] (off)", Engine.Lines);
		Input.Hold("Return");
		Engine.Click("Save");
		// Return and a click on the disabled button leave the board open.
		Run(1);
		Input.Release("Return");
		Assert.Contains("ScoreBoard", Engine.Lines);

		// The typed text is appended to the field in the next frame.
		Engine.Type("Ann");
		Run(1);
		Engine.Click("Save");
		Run(1);
		Assert.Equal("load Scene_Menu", m_Log.Last());
		string[] scores = Enumerable.Range(0, 10).Select(i => PlayerPrefs.GetString("scoreboard_score" + i, null)).ToArray();
		// The crash frame makes the score 501, which goes in second; the entries below move down
		// and 20 drops off the bottom.
		Assert.Equal(new[] { "900", "501", "400", "90", "80", "70", "60", "50", "40", "30" }, scores);
		Assert.Equal("Ann", PlayerPrefs.GetString("scoreboard_uname1", null));
		Run(1);
		// The menu draws the new table in the frame after it loads.
		Assert.Contains("02. 00000501 - Ann", Engine.Lines);
	}

	[Fact]
	public void AScoreThatBeatsNoEntryClosesWithTheTableAsItWas()
	{
		Table(900, 800, 700, 600, 500, 400, 300, 200, 100, 50);
		// A snapshot of the table file, to show the close leaves it byte for byte unchanged.
		string table = File.ReadAllText("PlayerPrefs.txt");
		Crash(0);
		// No name field is drawn when the score beats no entry, here 0 against a lowest entry of
		// 50.
		Assert.DoesNotContain("||", Engine.Lines);
		Engine.Click("Close");
		Run(1);
		Assert.Equal("load Scene_Menu", m_Log.Last());
		Assert.Equal(table, File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void ChangeAlphaChangesOnlyTheAlpha()
	{
		Material material = new Material { color = new Color(0.1f, 0.2f, 0.3f, 1) };
		material.ChangeAlpha(0.5f);
		// Color has no == here, so Assert.Equal compares the four floats exactly through struct
		// equality.
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.5f), material.color);
	}
}

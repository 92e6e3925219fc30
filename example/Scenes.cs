// The two scenes that the scripts look objects up in, built in code in place of Unity's scene
// files. Textures and sounds are blank named placeholders.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// Engine.Load clears the scene and then calls the builder stored here, so every load
		// builds fresh objects; Scene_Test is the race.
		Engine.Scenes["Scene_Menu"] = Menu;
		Engine.Scenes["Scene_Test"] = Race;
	}

	static void Menu()
	{
		GameObject player = new GameObject("Player");
		Sound(player, "engine");
		// The menu's car has no BoxCollider, so the physics step moves it but it never collides.
		player.AddComponent<Rigidbody>();
		GameObject controller = new GameObject("GameController");
		controller.AddComponent<TitleScreen>().Player = player.transform;
		controller.AddComponent<ScoreBoard>();
	}

	static void Race()
	{
		GameObject player = new GameObject("Player");
		// At y 0.5 the car's box, 1 high, spans y 0 to 1.
		player.transform.position = new Vector3(0, 0.5f, 0);
		player.AddComponent<Rigidbody>();
		player.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
		PlayerController car = player.AddComponent<PlayerController>();
		car.SoundEngine = Sound(player, "engine");
		car.ExplosionSound = Sound(player, "explosion");
		car.Explosion = Prefab("Explosion").transform;
		car.SpeedometerTexture = new Texture("Speedometer");
		car.SpeedometerCursorTexture = new Texture("SpeedometerCursor");
		car.DistanceMeterTexture = new Texture("DistanceMeter");
		player.AddComponent<LimitRotation>().Freeze = true;
		foreach (string part in new[] { "vehicle_base", "vehicle_plates" }) {
			GameObject child = new GameObject(part);
			child.AddComponent<MeshRenderer>();
			// Each child's offset is still zero when its parent is set, so the child sits at the
			// car's position and moves with it; Transform.Find looks children up by this parent.
			child.transform.parent = player.transform;
		}

		// After the car, so that it follows the car's x once the car is kept off the walls.
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 3, -7);
		Camera view = camera.AddComponent<Camera>();
		camera.AddComponent<AudioReverbZone>();
		camera.AddComponent<PlayerCamera>();

		GameObject floor = new GameObject("Floor");
		floor.AddComponent<MeshRenderer>();
		// One field at each of x -8 and 8, the left one created first, so it comes earlier in
		// Engine.Objects.
		foreach (float x in new[] { -8f, 8f }) {
			GameObject field = new GameObject("ForceField");
			field.transform.position = new Vector3(x, 0.5f, 0);
			field.AddComponent<MeshRenderer>();
			field.AddComponent<ForceField>();
		}

		GameObject controller = new GameObject("GameController");
		controller.AddComponent<ScoreBoard>();
		controller.AddComponent<GameCommands>();
		ObstacleGenerator generator = controller.AddComponent<ObstacleGenerator>();
		// A block moves at most 6 units a frame, less than its box and the car's reach together.
		GameObject block = Prefab("ObstacleBlock1");
		block.AddComponent<MeshRenderer>();
		// Against the car's 2 by 1 by 4 box, the two overlap while the gaps between their centres
		// are under 2 in x, 1.5 in y and 4 in z.
		block.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
		generator.PrefabObstacleBlock1 = block.AddComponent<MovingObstacle>().transform;
		GameObject tunnel = Prefab("Tunnel1");
		tunnel.AddComponent<MovingObstacle>();
		// The tunnel has no collider, so it never starts a collision.
		generator.PrefabTunnel1 = tunnel.AddComponent<ReverbZoneHack>().transform;
		generator.PrefabGuardRailL = Prefab("GuardRailL").AddComponent<MovingObstacle>().transform;
		generator.PrefabGuardRailR = Prefab("GuardRailR").AddComponent<MovingObstacle>().transform;
		generator.PrefabItemNotepad = Item("Notepad", 1, view);
		generator.PrefabItemAVI = Item("AVI", 700, view);
		generator.PrefabItemBLEND = Item("BLEND", 20, view);
		generator.PrefabItemPHP = Item("PHP", 5, view);
		generator.PrefabItemWAV = Item("WAV", 50, view);
		InfiniteFloorGenerator floors = controller.AddComponent<InfiniteFloorGenerator>();
		floors.Floor = floor.transform;
		floors.Player = car;
	}

	/// <summary>
	/// A pickup prefab worth score, with its own AudioSource as the pickup sound, moved like the
	/// obstacles and turned toward the given camera.
	/// </summary>
	static Transform Item(string name, int score, Camera camera)
	{
		GameObject item = Prefab(name);
		item.AddComponent<MeshRenderer>();
		AudioSource pickup = Sound(item, "pickup");
		item.AddComponent<MovingObstacle>();
		CollectableItem collectable = item.AddComponent<CollectableItem>();
		collectable.Score = score;
		// This field points at the item's own AudioSource, so Instantiate repoints each copy at
		// the copy's source, while m_Camera keeps pointing at the scene camera.
		collectable.m_PickupSound = pickup;
		item.AddComponent<CameraFacingBillboard>().m_Camera = camera;
		return item.transform;
	}

	static AudioSource Sound(GameObject owner, string clip)
	{
		AudioSource sound = owner.AddComponent<AudioSource>();
		// The clip is only a name for the log; the source isn't playing until Play is called.
		sound.clip = new AudioClip(clip);
		return sound;
	}

	// Prefabs are kept out of the scene.
	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		// The GameObject constructor adds every new object to the scene; once removed, the prefab
		// gets no frame messages, physics or Find hits until Instantiate copies it back in.
		Engine.Objects.Remove(prefab);
		return prefab;
	}
}

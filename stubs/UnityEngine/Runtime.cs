// Stand-in for the Unity engine's runtime: frames, scenes, physics, input, GUI and PlayerPrefs, as
// much as the game's scripts and the start need. Engine is the host's side of it. Written from its
// callers, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> Objects = new List<GameObject>();
		// What the last frame's OnGUI drew, a line each.
		public static readonly List<string> Lines = new List<string>();
		public static Action<string> Log = Console.WriteLine;
		public static bool HasQuit;

		internal static readonly HashSet<GameObject> m_Destroyed = new HashSet<GameObject>();
		internal static readonly List<IEnumerator> m_Coroutines = new List<IEnumerator>();
		internal static readonly List<AsyncOperation> m_Operations = new List<AsyncOperation>();
		internal static string m_NextScene;
		static readonly HashSet<(GameObject, GameObject)> ms_Contacts = new HashSet<(GameObject, GameObject)>();
		static readonly Dictionary<(Type, string), MethodInfo> ms_Methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Load(string scene)
		{
			Objects.Clear();
			m_Coroutines.Clear();
			m_Operations.Clear();
			ms_Contacts.Clear();
			m_NextScene = null;
			Log("load " + scene);
			Scenes[scene]();
		}

		// Clicks the button whose caption starts with text in the next frame, with Mouse0 held.
		public static void Click(string text)
		{
			GUI.m_Clicked = text;
			Input.Hold("Mouse0");
		}

		// Types text into the text field in the next frame.
		public static void Type(string text)
		{
			GUI.m_Typed = text;
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Send(Objects.ToList(), "Start");
			// FixedUpdate runs exactly once a frame here, and every frame lasts the fixed 0.02 s
			// of Time.deltaTime; in Unity frame time varies and FixedUpdate may run zero or
			// several times a frame.
			Send(Objects.ToList(), "FixedUpdate");
			Physics();
			Send(Objects.ToList(), "Update");
			// A coroutine that yields an AsyncOperation is never resumed here, unlike Unity, which
			// resumes it once the operation is done.
			foreach (IEnumerator routine in m_Coroutines.ToList())
				if (!(routine.Current is AsyncOperation) && !routine.MoveNext())
					m_Coroutines.Remove(routine);
			Lines.Clear();
			// OnGUI runs once a frame here; Unity calls it once or more a frame, once for each GUI
			// event.
			Send(Objects.ToList(), "OnGUI");

			Objects.RemoveAll(m_Destroyed.Contains);
			m_Destroyed.Clear();
			Input.m_Pressed.Clear();
			GUI.m_Typed = "";
			if (GUI.m_Clicked != null) {
				GUI.m_Clicked = null;
				Input.Release("Mouse0");
			}
			// An allowed async load takes effect at the end of the same frame, unlike Unity, which
			// loads over later frames.
			AsyncOperation ready = m_Operations.Find(o => o.allowSceneActivation);
			if (ready != null)
				m_NextScene = ready.m_Scene;
			if (m_NextScene != null)
				Load(m_NextScene);
		}

		// Sends a message to the objects' enabled behaviours, each started first if it isn't yet.
		static void Send(List<GameObject> objects, string message, params object[] args)
		{
			foreach (GameObject go in objects)
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>()) {
					if (!behaviour.enabled)
						continue;
					if (!behaviour.m_Started) {
						behaviour.m_Started = true;
						// Start is the only setup call: Awake and OnEnable are never sent here,
						// unlike Unity.
						Method(behaviour.GetType(), "Start")?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
					}
					if (message != "Start")
						Method(behaviour.GetType(), message)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!ms_Methods.TryGetValue((type, name), out MethodInfo method))
				ms_Methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method;
		}

		// Moves the bodies that aren't frozen, then sends OnCollisionEnter to both objects when a
		// body's box starts to overlap another box.
		static void Physics()
		{
			foreach (Rigidbody body in Objects.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null).ToList()) {
				if (body.constraints == RigidbodyConstraints.FreezeAll)
					continue;
				body.velocity += body.m_Force * Time.deltaTime;
				body.m_Force = new Vector3();
				body.transform.position += body.velocity * Time.deltaTime;
			}
			List<GameObject> boxes = Objects.Where(o => o.GetComponent<BoxCollider>() != null).ToList();
			foreach (GameObject a in boxes.Where(o => o.GetComponent<Rigidbody>() != null))
				foreach (GameObject b in boxes.Where(o => o != a)) {
					if (!Overlap(a, b))
						ms_Contacts.Remove((a, b));
					else if (ms_Contacts.Add((a, b)))
						Send(new List<GameObject> { a, b }, "OnCollisionEnter", new Collision());
				}
		}

		/// <summary>
		/// Boxes stay aligned with the axes whatever the rotation, and overlapping bodies are never
		/// pushed apart, unlike Unity's colliders.
		/// </summary>
		static bool Overlap(GameObject a, GameObject b)
		{
			Vector3 d = a.transform.position - b.transform.position;
			Vector3 reach = (a.GetComponent<BoxCollider>().size + b.GetComponent<BoxCollider>().size) * 0.5f;
			return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
		}
	}

	public static class Time
	{
		public const float deltaTime = 0.02f;
		public static float time;
		public static int frameCount;
	}

	public enum KeyCode { Space, Return, Escape, Mouse0 }

	// Keys, buttons and axes are names that the host holds.
	public static class Input
	{
		static readonly Dictionary<string, float> ms_Held = new Dictionary<string, float>();
		internal static readonly HashSet<string> m_Pressed = new HashSet<string>();

		public static void Hold(string name, float value = 1)
		{
			if (!ms_Held.ContainsKey(name))
				m_Pressed.Add(name);
			ms_Held[name] = value;
		}

		public static void Release(string name)
		{
			ms_Held.Remove(name);
			m_Pressed.Remove(name);
		}

		public static bool anyKey { get { return ms_Held.Count > 0; } }
		public static bool GetKey(KeyCode key) { return ms_Held.ContainsKey(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return m_Pressed.Contains(key.ToString()); }
		public static bool GetButton(string buttonName) { return ms_Held.ContainsKey(buttonName); }
		public static float GetAxisRaw(string axisName) { return ms_Held.TryGetValue(axisName, out float value) ? value : 0; }
	}

	public class AsyncOperation
	{
		internal string m_Scene;
		public bool allowSceneActivation = true;
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			Engine.m_NextScene = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { m_Scene = name };
			Engine.m_Operations.Add(operation);
			return operation;
		}

		public static void Quit()
		{
			Engine.HasQuit = true;
			Engine.Log("quit");
		}

		public static void OpenURL(string url)
		{
			Engine.Log("open " + url);
		}
	}

	public static class Screen
	{
		public const int width = 1280, height = 720;
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
	}

	// Draws text lines into Engine.Lines.
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static bool enabled = true;
		public static Matrix4x4 matrix;
		internal static string m_Clicked;
		internal static string m_Typed = "";

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Engine.Lines.Add(text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Engine.Lines.Add(image.name + (matrix.m_Angle == null ? "" : " turned " + matrix.m_Angle.Value.ToString("F1")));
		}

		public static bool Button(Rect position, string text)
		{
			Engine.Lines.Add("[" + text + "]" + (enabled ? "" : " (off)"));
			return enabled && m_Clicked != null && text.StartsWith(m_Clicked);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			text += m_Typed;
			if (text.Length > maxLength)
				text = text.Substring(0, maxLength);
			Engine.Lines.Add("|" + text + "|");
			return text;
		}

		public static void ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
		{
			Engine.Lines.Add(text);
			func(id);
		}

		public static void SetNextControlName(string name) { }

		public static void FocusControl(string name) { }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix.m_Angle = (GUI.matrix.m_Angle ?? 0) + angle;
		}
	}

	// Kept in PlayerPrefs.txt in the working directory, one key=value a line.
	public static class PlayerPrefs
	{
		const string FILE = "PlayerPrefs.txt";

		static Dictionary<string, string> Read()
		{
			return File.Exists(FILE) ? File.ReadAllLines(FILE).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue)
		{
			return Read().TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FILE, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}

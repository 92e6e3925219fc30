// Stand-in for the Unity engine's objects and components: only the members that the game's
// scripts and the start call, with no rendering. Written from its callers, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		// Copies the original's GameObject into the scene with its components; a field that points
		// at one of the original's own components points at the copy's.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			Dictionary<Component, Component> copies = source.m_Components.ToDictionary(c => c, c => (Component)c.MemberwiseClone());
			copy.m_Components = source.m_Components.Select(c => copies[c]).ToList();
			foreach (Component c in copy.m_Components) {
				c.m_GameObject = copy;
				for (Type type = c.GetType(); type != typeof(Object); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue(c) is Component own && copies.TryGetValue(own, out Component mine))
							field.SetValue(c, mine);
			}
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return original is GameObject ? copy as T : copies[original as Component] as T;
		}

		// The object leaves the scene at the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.m_Destroyed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();

		// A new GameObject joins the loaded scene.
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.m_GameObject = this;
			m_Components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return m_Components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return m_Components.OfType<T>().ToArray();
		}

		public static GameObject Find(string name)
		{
			return Engine.Objects.Find(o => o.name == name);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		// Runs the named method's first step now, the rest once a frame.
		public void StartCoroutine(string methodName)
		{
			System.Collections.IEnumerator routine = (System.Collections.IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null);
			if (routine.MoveNext())
				Engine.m_Coroutines.Add(routine);
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localEulerAngles;
		Vector3 m_Offset;

		// A child's position is its parent's plus its own offset.
		public Vector3 position {
			get { return parent == null ? m_Offset : parent.position + m_Offset; }
			set { m_Offset = parent == null ? value : value - parent.position; }
		}

		public Transform Find(string name)
		{
			return Engine.Objects.Find(o => o.transform.parent == this && o.name == name)?.transform;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
	}

	public class Camera : Behaviour { }

	public class Renderer : Behaviour { }

	public class MeshRenderer : Renderer { }

	public class AudioReverbZone : Behaviour { }

	// A named blank placeholder for a sound.
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Engine.Log("play " + name + " " + clip.name);
		}

		public void Stop()
		{
			isPlaying = false;
			Engine.Log("stop " + name + " " + clip.name);
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	// Moved by the physics step: mass 1, no gravity.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		internal Vector3 m_Force;

		public void AddForce(float x, float y, float z)
		{
			m_Force += new Vector3(x, y, z);
		}
	}

	// A box of this size, centred on the object's position.
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Collision { }

	// A named blank placeholder for art.
	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public void SetColor(string name, Color value)
		{
			if (name == "_Color")
				color = value;
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}
}

// A stand-in for the Unity engine, which no registry serves: only the types and members that the
// Project Evade scripts and Host.cs call, each doing what Unity does with them, and a frame loop (Engine.Frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Only the components of original are copied and its child objects are left out, whereas
		/// Unity's Instantiate clones the whole hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays = false)
		{
			GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
			Transform t = clone.transform, o = original.transform;
			t.parent = parent;
			t.position = worldPositionStays ? o.position : parent.position + parent.TransformDirection(o.position);
			t.right = worldPositionStays ? o.right : parent.TransformDirection(o.right);
			t.up = worldPositionStays ? o.up : parent.TransformDirection(o.up);
			t.forward = worldPositionStays ? o.forward : parent.TransformDirection(o.forward);
			foreach (Component c in original.components.Skip(1))
			{
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = clone;
				clone.components.Add(copy);
				if (copy is MonoBehaviour b)
				{
					b.started = false;
				}
			}
			return clone;
		}

		public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;
		public bool CompareTag(string tag) => this.tag == tag;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 right = Vector3.right;
		public Vector3 up = new Vector3(0, 1, 0);
		public Vector3 forward = Vector3.forward;
		public Transform parent;

		public Vector3 TransformDirection(Vector3 v) => right * v.x + up * v.y + forward * v.z;
		public void Translate(Vector3 v) => position = position + TransformDirection(v);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public bool IsChildOf(Transform other) => this == other || parent != null && parent.IsChildOf(other);

		public void Rotate(float x, float y, float z)
		{
			Turn(ref forward, ref right, y);
			Turn(ref up, ref forward, x);
			Turn(ref right, ref up, z);
		}

		static void Turn(ref Vector3 a, ref Vector3 b, float degrees)
		{
			float cos = (float)Math.Cos(degrees * Math.PI / 180), sin = (float)Math.Sin(degrees * Math.PI / 180);
			Vector3 turned = a * cos + b * sin;
			b = b * cos + a * -sin;
			a = turned;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal void Send(string method, params object[] args)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
		}
	}

	public class Camera : Component
	{
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;

		/// <summary>
		/// Reading material here returns the shared material itself, whereas Unity's getter makes
		/// and returns a copy for this renderer.
		/// </summary>
		public Material material
		{
			get => sharedMaterial;
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Collider : Component
	{
		/// <summary>
		/// Unity's Collider base class has no size; this stub gives every collider a box size,
		/// which Unity keeps on BoxCollider.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
			if (!loaded.ContainsKey(path) && Directory.GetFiles(folder, path + ".*").Length > 0)
			{
				loaded[path] = (Object)Activator.CreateInstance(systemTypeInstance);
				loaded[path].name = path;
			}
			return loaded.GetValueOrDefault(path);
		}
	}

	public static class Input
	{
		public static string held;
		public static string pressed;

		public static bool GetKey(string name) => held == name;
		public static bool GetKeyDown(string name) => pressed == name;
		/// <summary>
		/// axisName is ignored and the value jumps straight to -1, 0 or 1, whereas Unity reads the
		/// named axis from its input settings and eases key input toward those values.
		/// </summary>
		public static float GetAxis(string axisName) => GetKey("a") || GetKey("left") ? -1 : GetKey("d") || GetKey("right") ? 1 : 0;
	}

	public static class Random
	{
		static readonly System.Random source = new System.Random();

		public static float value => (float)source.NextDouble();
		public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float fixedTime;
		public static float unscaledTime;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Application
	{
		public static event Action quitting;

		public static void Quit() => quitting?.Invoke();
	}

	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void Frame(float seconds, Action click = null)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.fixedTime += Time.deltaTime;
			Time.unscaledTime += seconds;
			click?.Invoke();
			foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.started))
			{
				if (b.gameObject.activeInHierarchy)
				{
					b.Send("Update");
				}
			}
			Triggers();
			if (!AudioListener.pause)
			{
				Array.ForEach(Active<Audio.AudioSource>(), s => s.Advance(seconds));
			}
			objects.RemoveAll(o => doomed.Any(d => o.transform.IsChildOf(d.transform)));
			doomed.Clear();
			if (SceneManagement.SceneManager.next != null)
			{
				objects.Clear();
				touching.Clear();
				string scene = SceneManagement.SceneManager.next;
				SceneManagement.SceneManager.next = null;
				SceneManagement.SceneManager.builders[scene]();
			}
			foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.started))
			{
				b.started = true;
				b.Send("Start");
			}
		}

		static T[] Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();

		/// <summary>
		/// Every newly overlapping pair of active colliders gets OnTriggerEnter on both sides,
		/// without Unity's need for isTrigger and a Rigidbody on one of them.
		/// </summary>
		static void Triggers()
		{
			Collider[] boxes = Active<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Length; i++)
			{
				for (int j = i + 1; j < boxes.Length; j++)
				{
					if (Overlap(boxes[i], boxes[j]))
					{
						now.Add((boxes[i], boxes[j]));
					}
				}
			}
			foreach ((Collider a, Collider b) in now.Except(touching))
			{
				Array.ForEach(a.gameObject.GetComponents<MonoBehaviour>(), m => m.Send("OnTriggerEnter", b));
				Array.ForEach(b.gameObject.GetComponents<MonoBehaviour>(), m => m.Send("OnTriggerEnter", a));
			}
			touching = now;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 p = a.transform.position, q = b.transform.position;
			return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y && Math.Abs(p.z - q.z) * 2 < a.size.z + b.size.z;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.Audio
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public bool loop;
		public AudioClip clip;
		bool playing;
		float time;

		public void PlayOneShot(AudioClip clip, float volumeScale) => Speaker(clip.name);

		public void Play()
		{
			playing = true;
			time = 0;
			Speaker(clip.name);
		}

		public void Stop()
		{
			playing = false;
			Speaker("stop");
		}

		internal void Advance(float seconds)
		{
			time += seconds;
			if (playing && time >= clip.length)
			{
				playing = false;
				if (loop)
				{
					Play();
				}
			}
		}

		static void Speaker(string sound)
		{
			if (!AudioListener.pause)
			{
				Console.WriteLine("sound: " + sound);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string next;

		public static void LoadScene(string sceneName) => next = sceneName;
	}
}

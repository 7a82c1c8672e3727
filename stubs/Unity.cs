// Stand-in for Unity (UnityEngine, its UI and Events, TMPro): no rendering, only the members that the game and the
// example call. Engine is the host's side: the scene's objects and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> objects = new();
		internal static List<GameObject> doomed = new();
		static List<(Component owner, IEnumerator steps, float wake)> routines = new();

		// Runs a coroutine up to its next yield: null waits a frame, WaitForSeconds game time.
		internal static void Run(Component owner, IEnumerator steps)
		{
			if (steps.MoveNext())
				routines.Add((owner, steps, Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal static IEnumerator Later(float time, Action action)
		{
			yield return new WaitForSeconds(time);
			action();
		}

		// Start and Update of the live components, then the due Invokes and coroutines, then what was destroyed goes.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			(Input.down, Input.pressed) = (Input.pressed, false);
			foreach (var g in objects.ToArray())
				foreach (var c in g.comps.ToArray())
					if (g.live)
					{
						if (!c.started)
						{
							c.started = true;
							c.Call("Start");
						}
						c.Call("Update");
					}
			foreach (var r in routines.ToArray())
				if (r.wake < Time.time && routines.Remove(r))
					Run(r.owner, r.steps);
			Flush();
		}

		public static void Clear()
		{
			doomed.AddRange(objects.Where(g => g.transform.parent == null));
			Flush();
			Time.time = 0;
		}

		static void Flush()
		{
			foreach (var g in doomed)
			{
				var tree = g.Tree().ToList();
				g.Set(() => tree.ForEach(t => t.destroyed = true));
				objects.RemoveAll(tree.Contains);
				g.transform.parent = null;
			}
			doomed.Clear();
			routines.RemoveAll(r => r.owner.gameObject.destroyed);
		}
	}

	public class Object
	{
		public string name;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new();
			var copy = original.Copy(map);
			foreach (var o in map.Values)
				foreach (var f in o.GetType().GetFields(Component.All))
					if (f.GetValue(o) is object v && map.TryGetValue(v, out var mine))
						f.SetValue(o, mine);
			copy.transform.parentTransform = null;
			copy.transform.localPosition = position;
			copy.transform.rotation = rotation;
			copy.Set(() => copy.prefab = false);
			return copy;
		}

		public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

		public static T[] FindObjectsOfType<T>() => Engine.objects.Where(g => g.live).SelectMany(g => g.comps.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		public int layer;
		public bool activeSelf = true, prefab;
		internal bool destroyed;
		public Transform transform;
		internal List<Component> comps = new();

		public GameObject(string name)
		{
			this.name = name;
			comps.Add(transform = new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		internal bool live => activeSelf && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.live);

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

		// Wakes what the change brings into the scene and disables what it takes out.
		internal void Set(Action change)
		{
			var was = Tree().Where(g => g.live).ToList();
			change();
			foreach (var g in Tree().ToList())
				foreach (var c in g.comps.ToArray())
					if (g.live && !was.Contains(g))
						c.Enable();
					else if (!g.live && was.Contains(g))
						c.Call("OnDisable");
		}

		public void SetActive(bool value) => Set(() => activeSelf = value);

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			comps.Add(c);
			if (live)
				c.Enable();
			return c;
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

		public void SendMessage(string methodName, object value = null) => comps.ToList().ForEach(c => c.Call(methodName, value));

		internal GameObject Copy(Dictionary<object, object> map)
		{
			var g = (GameObject)MemberwiseClone();
			map[this] = g;
			Engine.objects.Add(g);
			g.comps = comps.Select(c => (Component)(map[c] = c.Clone())).ToList();
			g.transform = (Transform)map[transform];
			g.transform.children = transform.children.Select(t => t.gameObject.Copy(map).transform).ToList();
			return g;
		}
	}

	public class Component : Object
	{
		internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public GameObject gameObject;
		internal bool awake, started;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal void Enable()
		{
			if (!awake)
			{
				awake = true;
				Call("Awake");
			}
			Call("OnEnable");
		}

		internal void Call(string methodName, object value = null)
		{
			var m = GetType().GetMethod(methodName, All);
			m?.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null);
		}

		internal Component Clone()
		{
			var c = (Component)MemberwiseClone();
			c.awake = c.started = false;
			return c;
		}
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time) => Engine.Run(this, Engine.Later(time, () => Call(methodName)));
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new();
		public Vector3 localPosition, localScale = new(1, 1, 1);
		public Quaternion rotation;

		Vector3 origin => parentTransform == null ? default : parentTransform.position;
		/// <summary>
		/// Position here only adds the parent's position to localPosition and ignores the parent's
		/// rotation and scale, unlike Unity, which applies all three.
		/// </summary>
		public Vector3 position { get => origin + localPosition; set => localPosition = value - origin; }

		public Transform parent
		{
			get => parentTransform;
			set
			{
				var world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		public static Vector3 right => new(1, 0, 0);
		public static Vector3 forward => new(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		/// <summary>
		/// Identity here is the default struct with zero euler angles, unlike Unity, where a
		/// default Quaternion is all zeros and differs from identity (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity => default;
		public static Quaternion Euler(Vector3 euler) => new() { eulerAngles = euler };
	}

	public struct Color { public float a; }

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Max(float a, float b) => Math.Max(a, b);
		/// <summary>
		/// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
		/// not throw.
		/// </summary>
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Random
	{
		static System.Random random = new();
		public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
		public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
	}

	public static class Time { public static float deltaTime, time; }

	public static class Input
	{
		internal static bool pressed, down;
		public static void Press() => pressed = true;
		/// <summary>
		/// The button argument is ignored, so any button number reports the last Press, unlike
		/// Unity, which checks the given button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => down;
	}

	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	public class WaitForSeconds(float seconds) { internal float seconds = seconds; }
	public class ContextMenu(string itemName) : Attribute { public string menuItem = itemName; }
	public class HideInInspector : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class SpriteRenderer : Component { public Sprite sprite; }
	public class Camera : Component { public float orthographicSize = 5; }
	public class CanvasGroup : Component { public float alpha = 1; }
	public class BoxCollider : Component { public Vector3 center, size; }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying;
		/// <summary>
		/// Play only sets isPlaying, and it stays true until Stop, unlike Unity, where isPlaying
		/// also turns false once the clip has finished.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// A trigger's clip plays half a second, then its animation events (method names) go to the GameObject.
	public class Animator : Component
	{
		public Dictionary<string, string[]> events = new();

		public void SetTrigger(string name) => Engine.Run(this, Engine.Later(0.5f, () =>
		{
			foreach (var m in events.GetValueOrDefault(name, new string[0]))
				gameObject.SendMessage(m);
		}));
	}

	// One particle, thrown along the z rotation under gravity, stopped by a BoxCollider in a layer that it collides with.
	public class ParticleSystem : Component
	{
		public class MainModule { public float startSpeed; }

		public MainModule main = new();
		public int collidesWith = -1;
		float life;
		Vector3 at, velocity;
		public bool isPlaying => life > 0;

		public void Play()
		{
			float angle = transform.rotation.eulerAngles.z * MathF.PI / 180;
			at = transform.position;
			velocity = new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0) * main.startSpeed;
			life = 4;
		}

		void Update()
		{
			if (life <= 0)
				return;
			life -= Time.deltaTime;
			velocity.y -= 9.81f * Time.deltaTime;
			at += velocity * Time.deltaTime;
			foreach (var box in FindObjectsOfType<BoxCollider>())
			{
				var d = box.transform.position + box.center - at;
				if ((collidesWith >> box.gameObject.layer & 1) == 1 && Math.Abs(d.x) * 2 <= box.size.x && Math.Abs(d.y) * 2 <= box.size.y)
				{
					life = 0;
					box.gameObject.SendMessage("OnParticleCollision", gameObject);
					return;
				}
			}
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		List<Action> calls = new();
		public void AddListener(Action call) => calls.Add(call);
		public void RemoveListener(Action call) => calls.Remove(call);
		public void Invoke() => calls.ToList().ForEach(c => c());
	}

	public class UnityEvent<T>
	{
		List<Action<T>> calls = new();
		public void AddListener(Action<T> call) => calls.Add(call);
		public void RemoveListener(Action<T> call) => calls.Remove(call);
		public void Invoke(T value) => calls.ToList().ForEach(c => c(value));
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Color color;
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0, 1); }
	}

	public class Toggle : Component
	{
		public bool interactable = true;
		public Events.UnityEvent<bool> onValueChanged = new();
		bool on;

		public bool isOn { get => on; set { if (on != value) onValueChanged.Invoke(on = value); } }
	}

	public class Button : Component { public bool interactable = true; public Events.UnityEvent onClick = new(); }
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}

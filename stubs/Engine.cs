// Stand-in for the Unity engine: the object model and the frame loop that run the game's scripts here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		public static void Destroy(Object obj) {
			// Only a GameObject is queued for removal. Destroying a component does nothing in this
			// stub, unlike Unity, which removes the component.
			if (obj is GameObject g) Engine.doomed.Add(g);
		}

		/// <summary>Clones every component of a prefab (public fields included) into a new scene object.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var source = (GameObject)original;
			var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
			clone.components.Clear();
			foreach (var c in source.components) clone.Attach(c.Clone());
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// The argument must be a GameObject or the cast throws, unlike Unity, where passing a
		/// component keeps that component's object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept, gone;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			AddComponent(typeof(Transform));
			foreach (var t in components) AddComponent(t);
			Engine.objects.Add(this);
		}

		public Component AddComponent(Type type) {
			return Attach((Component)Activator.CreateInstance(type));
		}

		internal Component Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t) transform = t;
			return c;
		}

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(g => g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.Where(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool started;

		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		internal Component Clone() {
			var c = (Component)MemberwiseClone();
			c.started = false;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(string methodName) {
			Engine.Run(this, (IEnumerator)Engine.Call(this, methodName));
		}

		public void Invoke(string methodName, float time) {
			Engine.Run(this, Later(methodName, time));
		}

		private IEnumerator Later(string methodName, float time) {
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName);
		}
	}

	public class Transform : Component {
		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Quaternion rotation { get; set; }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The host's side of the stand-in: scene builders by build index, the objects of the loaded scenes and
	/// one frame of 1/60 s at a time.
	/// </summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		public static Action[] scenes;
		public static bool quit;
		internal static HashSet<GameObject> doomed = new HashSet<GameObject>();
		internal static int level, frame;
		internal static int? next;
		private static List<Routine> routines = new List<Routine>();
		private static GameObject pressed;
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wait;
			public int frame;
		}

		/// <summary>Starts afresh with these scene builders and loads scene 0.</summary>
		public static void Start(params Action[] builders) {
			foreach (var g in objects) g.gone = true;
			doomed.Clear();
			scenes = builders;
			quit = false;
			next = null;
			Time.timeScale = 1;
			Input.key = Input.mouse = Input.lastKey = Input.lastMouse = false;
			Load(0);
		}

		/// <summary>Takes an object out of the scene, as a prefab: only Instantiate copies it.</summary>
		public static GameObject Prefab(GameObject g) {
			objects.Remove(g);
			return g;
		}

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++) Frame();
		}

		public static void Frame() {
			frame++;
			Time.deltaTime = Time.timeScale / 60f;
			var live = objects.ToArray();
			var behaviours = Behaviours(live);
			foreach (var b in behaviours) {
				// Start runs even for a disabled script, unlike Unity, which delays Start until
				// the script is enabled.
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}

			foreach (var g in live) {
				var body = g.GetComponent<Rigidbody2D>();
				// The velocity is applied with no gravity, unlike Unity, where a Rigidbody2D falls
				// by default.
				if (body != null) g.transform.position += (Vector3)body.velocity * Time.deltaTime;
			}
			var colliders = live.Where(g => g.GetComponent<Collider2D>() != null).ToArray();
			var boxes = colliders.Select(g => g.GetComponent<SpriteRenderer>().bounds).ToArray();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					GameObject a = colliders[i], b = colliders[j];
					if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && boxes[i].Intersects(boxes[j])) {
						// Every overlapping pair gets only OnCollisionStay2D on every frame,
						// unlike Unity, which sends OnCollisionEnter2D first.
						Message(a, "OnCollisionStay2D", new Collision2D { gameObject = b });
						Message(b, "OnCollisionStay2D", new Collision2D { gameObject = a });
					}
				}
			}

			if (Input.mouse && !Input.lastMouse) {
				var point = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
				pressed = Enumerable.Range(0, colliders.Length).Where(i => boxes[i].Contains(point))
					.Select(i => colliders[i]).OrderBy(g => g.transform.position.z).FirstOrDefault();
				if (pressed != null) Message(pressed, "OnMouseDown");
			}
			if (!Input.mouse && Input.lastMouse && pressed != null) {
				Message(pressed, "OnMouseUp");
				pressed = null;
			}

			foreach (var b in behaviours) if (b.enabled) Call(b, "Update");

			foreach (var r in routines.ToArray()) {
				if (r.frame != frame && (r.wait -= Time.deltaTime) <= 0) Step(r);
			}

			foreach (var g in doomed) {
				objects.Remove(g);
				g.gone = true;
			}
			doomed.Clear();
			routines.RemoveAll(r => r.owner.gameObject.gone);
			Input.lastKey = Input.key;
			Input.lastMouse = Input.mouse;

			if (next is int n) {
				next = null;
				Load(n);
				foreach (var b in Behaviours(objects.ToArray())) Call(b, "OnLevelWasLoaded", n);
			}
		}

		private static void Load(int index) {
			foreach (var g in objects) g.gone |= !g.kept;
			objects.RemoveAll(g => g.gone);
			routines.RemoveAll(r => r.owner.gameObject.gone);
			pressed = null;
			level = index;
			scenes[index]();
		}

		internal static void Run(MonoBehaviour owner, IEnumerator steps) {
			var r = new Routine { owner = owner, steps = steps, frame = frame };
			routines.Add(r);
			Step(r);
		}

		private static void Step(Routine r) {
			if (r.steps.MoveNext()) r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
			else routines.Remove(r);
		}

		private static MonoBehaviour[] Behaviours(GameObject[] live) {
			return live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		private static void Message(GameObject g, string name, params object[] args) {
			foreach (var b in g.GetComponents<MonoBehaviour>()) Call(b, name, args);
		}

		/// <summary>Calls a script's message or method by name, with its parameter when it takes one.</summary>
		internal static object Call(Component c, string name, params object[] args) {
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var m)) {
				methods[key] = m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return m?.Invoke(c, m.GetParameters().Length == 0 ? null : args);
		}
	}
}

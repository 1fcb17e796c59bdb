// Stand-in for the Unity engine: camera, sprites, 2D physics parts, sound, animation and UI components.
using System;
using System.Linq;

namespace UnityEngine {

	/// <summary>Orthographic, size 5, on a fixed screen of 800x480 pixels.</summary>
	public class Camera : Behaviour {
		public const int pixelWidth = 800, pixelHeight = 480;
		private const float size = 5, halfWidth = size * pixelWidth / pixelHeight;
		private static Camera cached;

		public static Camera main {
			get {
				if (cached == null || cached.gameObject.gone) {
					cached = Engine.objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
				}
				return cached;
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			var p = transform.position;
			return new Vector3(p.x + (v.x - .5f) * 2 * halfWidth, p.y + (v.y - .5f) * 2 * size, p.z + v.z);
		}

		public Ray ScreenPointToRay(Vector3 s) {
			return new Ray(ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, 0)), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 w) {
			var p = transform.position;
			return new Vector3(((w.x - p.x) / halfWidth / 2 + .5f) * pixelWidth, ((w.y - p.y) / size / 2 + .5f) * pixelHeight, w.z - p.z);
		}
	}

	/// <summary>Its size is its PNG's pixel size / 100.</summary>
	public class Sprite : Object {
		public Bounds bounds;

		public Sprite(float width, float height) {
			bounds = new Bounds(default, new Vector3(width, height));
		}
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;

		/// <summary>The sprite's size times the object's scale, around its position; rotation is ignored.</summary>
		public Bounds bounds {
			get {
				var s = transform.localScale;
				var size = sprite.bounds.size;
				return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)));
			}
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity { get; set; }
	}

	/// <summary>Every collider is hit and overlapped as its sprite's bounds.</summary>
	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D {
		public Vector2 size;
	}

	public class CircleCollider2D : Collider2D {
		public float radius;
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; isPlaying shows whether it was last started or stopped.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	/// <summary>Keeps the last trigger set.</summary>
	public class Animator : Behaviour {
		public string trigger;

		public void SetTrigger(string name) { trigger = name; }
	}

	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Button : Behaviour {
		public Action onClick;

		/// <summary>Runs the click listeners while the button is enabled.</summary>
		public void Click() {
			if (enabled) onClick?.Invoke();
		}
	}
}

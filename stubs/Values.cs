// Stand-in for the Unity engine: vectors, rotations, colours, bounds, rays, time, input and random numbers.
namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }

		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b) {
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}

	public struct Vector2 {
		public float x, y;

		public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	/// <summary>Only the angle about the view axis is kept; nothing here draws or turns by it.</summary>
	public struct Quaternion {
		internal float angle;

		public static Quaternion identity => default;
		public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { angle = angle };
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	/// <summary>A box around a centre; overlaps and hits are tested in x and y alone, as in 2D physics.</summary>
	public struct Bounds {
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		internal bool Contains(Vector3 p) {
			return System.Math.Abs(p.x - center.x) <= size.x / 2 && System.Math.Abs(p.y - center.y) <= size.y / 2;
		}

		internal bool Intersects(Bounds o) {
			return System.Math.Abs(o.center.x - center.x) <= (size.x + o.size.x) / 2
				&& System.Math.Abs(o.center.y - center.y) <= (size.y + o.size.y) / 2;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public static class Mathf {
		public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
	}

	public static class Random {
		private static System.Random rng = new System.Random();

		/// <summary>Max exclusive.</summary>
		public static int Range(int min, int max) => rng.Next(min, max);

		/// <summary>Max inclusive.</summary>
		public static float Range(float min, float max) => min + (max - min) * rng.Next(0x1000001) / 0x1000000;
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	/// <summary>The host sets what is held (a key, the mouse button) and where the pointer is, in screen pixels.</summary>
	public static class Input {
		public static bool key, mouse;
		public static Vector3 mousePosition;
		internal static bool lastKey, lastMouse;

		public static bool touchSupported => false;
		public static bool anyKey => key || mouse;
		public static bool anyKeyDown => key && !lastKey || mouse && !lastMouse;
	}
}

// Stand-in for the Unity engine: resources, player preferences, the application, logging, scenes and the ad service.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	/// <summary>Reads the PNG placeholders in Resources/ beside the binaries.</summary>
	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			return Read(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) as T;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.png")
				.OrderBy(f => f).Select(f => Read(f) as T).ToArray();
		}

		private static Sprite Read(string file) {
			var png = File.ReadAllBytes(file);
			return new Sprite(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)) / 100f, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)) / 100f) {
				name = Path.GetFileNameWithoutExtension(file)
			};
		}
	}

	/// <summary>Kept in a key=value file that the host opens.</summary>
	public static class PlayerPrefs {
		private static string file;
		private static Dictionary<string, int> values = new Dictionary<string, int>();

		public static void Open(string path) {
			file = path;
			values = File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2)
				.ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return values.TryGetValue(key, out var v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; }

		public static void Save() {
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		public static int loadedLevel => Engine.level;

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.next = index; }

		/// <summary>No browser here: prints the URL.</summary>
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }

		/// <summary>Saves PlayerPrefs, as Unity does, and ends the host.</summary>
		public static void Quit() {
			PlayerPrefs.Save();
			Engine.quit = true;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.level };
	}
}

namespace UnityEngine.Advertisements {

	/// <summary>Stands in for an ad network that always has an ad loaded; showing one prints that it did.</summary>
	public static class Advertisement {
		public static bool IsReady() => true;
		public static void Show() { Console.WriteLine("ad shown"); }
	}
}

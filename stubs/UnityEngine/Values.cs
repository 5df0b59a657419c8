// Stand-in for the game engine (UnityEngine): its value types and static services, as far as the
// game's scripts and the example call them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState (int seed) {
			random = new System.Random(seed);
		}

		/// <summary>
		/// The int form leaves out max.
		/// </summary>
		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Mathf {
		public static int Abs (int value) {
			return Math.Abs(value);
		}
	}

	public static class Time {
		public static float timeScale = 1;
	}

	public static class Input {
		public static Vector3 mousePosition;
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate {
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");

		public static event Action quitting;

		public static void OpenURL (string url) {
			Debug.Log("OpenURL " + url);
		}

		/// <summary>
		/// Unlike Unity, where Quit ends the player, this stub only raises quitting and leaves the
		/// process running.
		/// </summary>
		public static void Quit () {
			quitting?.Invoke();
		}
	}

	/// <summary>
	/// Kept as key=value lines in a file in persistentDataPath.
	/// </summary>
	public static class PlayerPrefs {
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Load () {
			if (!File.Exists(FilePath)) {
				return new Dictionary<string, int>();
			}
			return File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}

		public static bool HasKey (string key) {
			return Load().ContainsKey(key);
		}

		public static int GetInt (string key) {
			return Load().GetValueOrDefault(key);
		}

		/// <summary>
		/// Each SetInt rewrites the file at once, whereas Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetInt (string key, int value) {
			Dictionary<string, int> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}

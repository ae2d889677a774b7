// Stand-in for the game engine (UnityEngine): time, keyboard input fed by the host, PlayerPrefs in
// a plain text file, scene loading, the screen and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Scaled seconds of this frame (0.02 during FixedUpdate).</summary>
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>Unscaled seconds, advanced by the frames, so runs repeat.</summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public enum KeyCode
	{
		Escape
	}

	/// <summary>The keyboard's virtual buttons and axes, fed by the host; a press is "down" for one frame.</summary>
	public static class Input
	{
		static readonly Dictionary<string, int> pressedFrame = new Dictionary<string, int>();
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Reset()
		{
			pressedFrame.Clear();
			held.Clear();
			axes.Clear();
		}

		/// <summary>Host: the button goes down before the next frame and stays held until released.</summary>
		public static void Hold(string button)
		{
			if (!held.Contains(button))
				pressedFrame[button] = Time.frameCount + 1;
			held.Add(button);
		}

		public static void Release(string button) { held.Remove(button); }

		/// <summary>Host: sets an axis ("Horizontal", "Vertical") from -1 to 1.</summary>
		public static void SetAxis(string axis, float value) { axes[axis] = value; }

		public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0; }
		public static float GetAxisRaw(string axis) { return GetAxis(axis); }
		public static bool GetButton(string button) { return held.Contains(button); }

		public static bool GetButtonDown(string button)
		{
			return pressedFrame.TryGetValue(button, out int frame) && frame == Time.frameCount;
		}

		public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
	}

	/// <summary>
	/// Saved settings and stats, kept in a plain text file (one "kind key value" line each) at the
	/// path PLAYERPREFS_FILE names, or ~/.playerprefs by default; read at first use, written on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		internal static void Reset() { values = null; }

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs")
					: path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t');
						if (parts.Length == 3)
							values[parts[1]] = parts[0] == "int" ? int.Parse(parts[2]) : (object)parts[2];
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
				lines.Add((pair.Value is int ? "int" : "string") + "\t" + pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Application
	{
		/// <summary>Loads the scene at the end of this frame; objects not kept on load go.</summary>
		public static void LoadLevel(string name) { EngineHost.pendingScene = name; }

		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print("log: " + message); }
		public static void LogError(object message) { EngineHost.Print("error: " + message); }
	}
}

// Stand-in for the Unity engine's services: Time, Input, Application, Screen, PlayerPrefs, Debug and the
// attributes the scripts use. Not the real engine; the setters and Press/Release/Mouse* are host hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static float deltaTime { get { return Engine.Step * timeScale; } }
		public static float fixedDeltaTime { get { return Engine.Step; } }
		internal static void Advance(float step) { time += step * timeScale; timeSinceLevelLoad += step * timeScale; }
		internal static void LevelLoaded() { timeSinceLevelLoad = 0; }
		internal static void Reset() { time = timeSinceLevelLoad = 0; timeScale = 1; }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }

		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static float GetAxis(string axis)
		{
			// Only Horizontal is read, straight from the arrow keys as -1, 0 or 1 with no
			// smoothing; any other axis gives 0.
			if (axis != "Horizontal") return 0;
			return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
		}

		// host hooks
		public static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
		public static void Release(KeyCode k) { held.Remove(k); }
		public static void MouseDown(Vector3 p) { mousePosition = p; mouseHeld = mouseDown = true; }
		public static void MouseMove(Vector3 p) { mousePosition = p; }
		public static void MouseUp(Vector3 p) { mousePosition = p; if (mouseHeld) mouseUp = true; mouseHeld = false; }
		public static void Tilt(float x) { acceleration = new Vector3(x, 0, 0); }
		internal static void EndFrame() { down.Clear(); mouseDown = mouseUp = false; }
		internal static void Reset() { held.Clear(); EndFrame(); mouseHeld = false; mousePosition = acceleration = Vector3.zero; }
	}

	public enum SystemLanguage { English, German, French, Spanish, Italian, Unknown }
	public enum RuntimePlatform { Android, WindowsEditor, OSXEditor, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static int level;
		public static int targetFrameRate;
		public static bool isEditor { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		/// <summary>
		/// Always Android, whatever runs the code, unlike Unity, which reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get { return level; } }
		public static string loadedLevelName { get { return Engine.SceneName(level); } }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
		public static void Quit() { Console.WriteLine("[Quit]"); Engine.quit = true; }
		internal static void Reset()
		{
			level = 0; isEditor = false;
			// the device's language, as its environment gives it
			systemLanguage = (System.Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("de") ? SystemLanguage.German : SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	/// <summary>Ints, floats and strings, kept in a JSON file when the host names one, else in memory.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string path;

		/// <summary>Host hook: the file to keep them in (null: memory only); loads what it holds.</summary>
		public static void Use(string file)
		{
			path = file;
			values = new Dictionary<string, object>();
			if (file == null || !File.Exists(file)) return;
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			foreach (JsonProperty p in root.GetProperty("ints").EnumerateObject()) values[p.Name] = p.Value.GetInt32();
			foreach (JsonProperty p in root.GetProperty("floats").EnumerateObject()) values[p.Name] = p.Value.GetSingle();
			foreach (JsonProperty p in root.GetProperty("strings").EnumerateObject()) values[p.Name] = p.Value.GetString();
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			// With no file named, values live only in memory and Save writes nothing, unlike
			// Unity, which writes them to the device's storage.
			if (path == null) return;
			var groups = new Dictionary<string, SortedDictionary<string, object>>
			{
				{ "ints", new SortedDictionary<string, object>() },
				{ "floats", new SortedDictionary<string, object>() },
				{ "strings", new SortedDictionary<string, object>() }
			};
			foreach (var kv in values) groups[kv.Value is int ? "ints" : kv.Value is float ? "floats" : "strings"][kv.Key] = kv.Value;
			File.WriteAllText(path, JsonSerializer.Serialize(groups, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	/// <summary>
	/// The type is ignored, so no component is added, unlike Unity, which adds the required one
	/// along with this component.
	/// </summary>
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

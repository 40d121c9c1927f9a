// The start: builds the scenes of one build, loads scene 0, and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Entry point and command interpreter for the host. Main prepares the world through Start,
	/// then hands each input line to Command. Command dispatches the line in Run, then lets any
	/// scene that was just loaded play its first frame before the output is returned.
	/// </summary>
	public static class Game
	{
		/// <summary>The stand-in servers' address: the environment variable GAME_SERVER, by default this machine.</summary>
		public static string Server { get { return Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080"; } }

		/// <summary>A fresh world with the scenes of one build, scene 0 loaded.</summary>
		public static void Start(bool gui3d, int seed, string prefsFile)
		{
			// Both the current and the default thread culture are set to invariant, so float.Parse
			// in commands and the "0.00" format in Show always use a dot, whatever the machine's
			// locale.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Engine.Reset(seed, typeof(UIManager).Assembly, typeof(FlurryAndroid).Assembly);
			PlayerPrefs.Use(prefsFile);
			// The flag picks one of two scene sets. Scenes3d registers Menu, Chase and Garage;
			// Scenes registers the five main-build scenes. Scene 0 of the chosen set is what
			// LoadFirst(0) then builds.
			if (gui3d) Scenes3d.Register(); else Scenes.Register();
			Engine.LoadFirst(0);
		}

		public static int Main(string[] args)
		{
			// The seed defaults to 1. For "--seed 42", i is the flag's index and args[i + 1] is
			// "42".
			int seed = 1, i = Array.IndexOf(args, "--seed");
			if (i >= 0) seed = int.Parse(args[i + 1]);
			// "--3dgui" may appear anywhere among the arguments. The prefs file comes from
			// PLAYERPREFS, or "playerprefs.json" if that variable is unset.
			Start(args.Contains("--3dgui"), seed, Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json");
			Engine.Run(1);
			// Scene 0 of the main build loads scene 1 as it is built, so this runs Main Menu's
			// first frame before the first command is read.
			RunToFirstFrame();
			string line;
			// The loop stops at end of input, at a quit command, or when the engine reports a quit
			// request.
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				// Blank lines and lines whose first non-space character is # are skipped without
				// any echo.
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				// Each command is echoed, trimmed and prefixed with "> ", so the transcript pairs
				// every command with its output.
				Console.WriteLine("> " + line.Trim());
				if (line.Trim() == "quit") break;
				// A failing command prints "[Error] " plus the exception message, and the loop
				// goes on to the next line.
				try { Console.Write(Command(line)); }
				catch (Exception e) { Console.WriteLine("[Error] " + e.Message); }
			}
			// Prefs are saved once, on every way out of the loop.
			PlayerPrefs.Save();
			return 0;
		}

		/// <summary>Runs one command and returns what it prints. A command that loaded a scene runs on until the new
		/// scene has had its first frame, as a player sees it before touching it.</summary>
		public static string Command(string line)
		{
			string result = Run(line);
			RunToFirstFrame();
			return result;
		}

		/// <summary>Where the last frame loaded a scene, runs that scene's first frame.</summary>
		static void RunToFirstFrame() { if (Engine.LoadedAt == Engine.FrameCount) Engine.Run(1); }

		/// <summary>
		/// The line is split on spaces with repeats collapsed, so w[0] is the verb. A missing
		/// argument throws out of here, and Main reports it. Action commands end with
		/// Engine.Run(1), so their effects are processed before anything is printed.
		/// </summary>
		static string Run(string line)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (w[0])
			{
				case "load":
					int index;
					// "load 3" loads by index. "load Main Menu" rejoins the remaining words with
					// single spaces, so scene names containing spaces still work.
					if (int.TryParse(w[1], out index)) Application.LoadLevel(index);
					else Application.LoadLevel(string.Join(" ", w.Skip(1)));
					Engine.Run(1);
					return "";
				case "click": return Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
				case "tap":
					// Press and release at the object's screen point each get their own frame.
					Vector3 p = ScreenPoint(Find(w[1]));
					Input.MouseDown(p); Engine.Run(1);
					Input.MouseUp(p); Engine.Run(1);
					return "";
				case "key":
					// Key names are matched case-insensitively, so "key escape" gives
					// KeyCode.Escape.
					KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
					Input.Press(k); Engine.Run(1);
					Input.Release(k); Engine.Run(1);
					return "";
				case "mouse":
					Vector3 m = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0);
					// Any verb other than down or up is treated as a move.
					if (w[1] == "down") Input.MouseDown(m); else if (w[1] == "up") Input.MouseUp(m); else Input.MouseMove(m);
					Engine.Run(1);
					return "";
				case "tilt": Input.Tilt(float.Parse(w[1])); Engine.Run(1); return "";
				case "slide": Find(w[1]).GetComponent<Slider>().value = float.Parse(w[2]); Engine.Run(1); return "";
				case "wait": Engine.RunSeconds(float.Parse(w[1])); return "";
				case "show": return Show();
				case "pause": Engine.Pause(true); Engine.Run(1); return "";
				case "resume": Engine.Pause(false); Engine.Run(1); return "";
				// Reachability changes without running a frame, so it takes effect on the frames
				// of the next command.
				case "offline": Application.internetReachability = NetworkReachability.NotReachable; return "";
				case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; return "";
			}
			// An unknown verb returns this text instead of throwing, so it prints without the
			// "[Error]" prefix.
			return "unknown command: " + w[0] + "\n";
		}

		static GameObject Find(string name)
		{
			// Takes the first object in Engine.Live() whose name matches exactly.
			GameObject g = Engine.Live().Find(o => o.name == name);
			if (g == null) throw new Exception("no active object " + name);
			return g;
		}

		/// <summary>What a UI button does: calls a public method of a component on the named object.</summary>
		static string Click(string obj, string method, string arg)
		{
			GameObject g = Find(obj);
			// Tries the object's MonoBehaviours in order. The first one with a public method of
			// that name taking 0 parameters (no argument) or 1 (argument given) is called.
			foreach (Component c in g.transform.GetComponents<MonoBehaviour>())
			{
				MethodInfo mi = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
				if (mi == null) continue;
				// The argument text is converted to the parameter's type under the invariant
				// culture set in Start; for example, "3" becomes int 3 for an int parameter.
				object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, mi.GetParameters()[0].ParameterType) };
				Engine.Call(c, mi, args);
				Engine.Run(1);
				return "";
			}
			throw new Exception(obj + " has no method " + method);
		}

		static Vector3 ScreenPoint(GameObject g)
		{
			GUI3dMaster master = UnityEngine.Object.FindObjectOfType<GUI3dMaster>();
			// In the 3D-button build, the GUI3dMaster camera is used, because its buttons sit in
			// front of that camera; otherwise Camera.main is used.
			Camera cam = master != null && master.m_camera != null ? master.m_camera : Camera.main;
			Collider col = g.GetComponent<Collider>();
			// A box collider's center, moved into world space, is aimed at; other objects use
			// their transform position.
			Vector3 at = col is BoxCollider ? g.transform.TransformPoint(((BoxCollider)col).center) : g.transform.position;
			return cam.WorldToScreenPoint(at);
		}

		/// <summary>
		/// Builds the path from root to object, for example
		/// "UIManager/gameOverPanel/highScoreText".
		/// </summary>
		static string Path(Transform t) { return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name; }

		/// <summary>
		/// An object counts as off-screen if it, or any ancestor, sits 2000 or more from its parent
		/// on local x or y. Scenes parks panels at 5000, -2000 and -3000, and popups at 3000.
		/// </summary>
		static bool OffScreen(Transform t)
		{
			for (; t != null; t = t.parent)
				if (Mathf.Abs(t.localPosition.x) >= 2000 || Mathf.Abs(t.localPosition.y) >= 2000) return true;
			return false;
		}

		/// <summary>What the screen holds: texts, sliders, buttons and shown images of active objects.</summary>
		public static string Show()
		{
			// The header reads like "scene 4 New Game, 1.25s".
			List<string> lines = new List<string> { string.Format("scene {0} {1}, {2:0.00}s", Application.loadedLevel, Application.loadedLevelName, Time.timeSinceLevelLoad) };
			foreach (GameObject g in Engine.Live())
				foreach (Component c in g.transform.GetComponents<Component>())
				{
					// The first matching type wins, so each component gives at most one line.
					// Images are listed only when they have a sprite or texture.
					string what = c is Text ? "text " + Quote(((Text)c).text)
						: c is TextMesh ? "text " + Quote(((TextMesh)c).text)
						: c is EasyFontTextMesh ? "text " + Quote(((EasyFontTextMesh)c).Text)
						: c is Slider ? string.Format("slider {0:0.##}/{1:0.##}", ((Slider)c).value, ((Slider)c).maxValue)
						: c is Button ? "button " + (((Button)c).interactable ? "interactable" : "not interactable")
						: c is Image && ((Image)c).sprite != null ? "image " + ((Image)c).sprite.name
						: c is RawImage && ((RawImage)c).texture != null ? "image " + ((RawImage)c).texture.name
						: null;
					if (what != null) lines.Add(Path(g.transform) + ": " + what + (OffScreen(g.transform) ? " (off-screen)" : ""));
				}
			foreach (string t in Engine.GuiTexts) lines.Add("GUI: text " + Quote(t));
			return string.Join("\n", lines) + "\n";
		}

		/// <summary>
		/// Null becomes "", and newlines are escaped so every entry stays on one output line.
		/// </summary>
		static string Quote(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
	}
}

// Stand-in for the Unity engine's runtime: the scene, messages, coroutines, Invoke, the frame loop and
// scene loading. Not the real engine. The members of Engine are host hooks: only the host and tests call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float Step = 0.02f;
		static List<GameObject> objects = new List<GameObject>();
		static List<Component> pendingAwake = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Action> later = new List<Action>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Dictionary<FieldInfo, object> staticsAtStart;
		static int levelToLoad = -1;
		internal static bool building, buildingPrefab;
		internal static bool quit;
		/// <summary>The texts GUI functions drew during the last frame.</summary>
		public static List<string> GuiTexts = new List<string>();
		public static int FrameCount;
		/// <summary>Exceptions the scripts threw, as Unity's console would show them.</summary>
		public static List<string> Errors = new List<string>();

		class Invocation { public MonoBehaviour target; public string method; public float time; }

		// ---------- host hooks ----------

		/// <summary>A fresh world: no objects, time zero, empty in-memory PlayerPrefs, seeded Random, and the
		/// static fields of the given assemblies back to the values they had when first seen.</summary>
		public static void Reset(int seed, params Assembly[] assemblies)
		{
			foreach (GameObject g in objects.ToArray()) MarkDestroyed(g);
			objects.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); later.Clear(); doomed.Clear(); scenes.Clear();
			levelToLoad = -1; building = buildingPrefab = quit = false; FrameCount = 0; LoadedAt = -1; GuiTexts.Clear(); Errors.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Use(null);
			Application.Reset();
			Screen.width = 1280; Screen.height = 720;
			AudioListener.volume = 1;
			Physics.Reset();
			Random.InitState(seed);
			RestoreStatics(assemblies);
		}

		static void RestoreStatics(Assembly[] assemblies)
		{
			bool first = staticsAtStart == null;
			if (first) staticsAtStart = new Dictionary<FieldInfo, object>();
			foreach (Assembly a in assemblies)
				foreach (Type t in a.GetTypes())
				{
					if (t.IsGenericTypeDefinition) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsLiteral || f.IsInitOnly) continue;
						if (!staticsAtStart.ContainsKey(f)) staticsAtStart[f] = f.GetValue(null);
						else f.SetValue(null, staticsAtStart[f]);
					}
				}
		}

		/// <summary>Registers the scenes of a build: index order, each a name and the method that builds it.</summary>
		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static string SceneName(int index) { return scenes[index].Key; }

		/// <summary>Loads a scene now (the first scene of a run: no OnLevelWasLoaded, as in Unity).</summary>
		public static void LoadFirst(int index) { Load(index, false); }

		/// <summary>Objects made inside build are prefabs: kept outside the scene; their scripts never run.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { return build(); } finally { buildingPrefab = was; }
		}

		/// <summary>Runs an action on the next frame (plug-ins answer on a later frame).</summary>
		public static void Later(Action a) { later.Add(a); }

		public static bool QuitRequested { get { return quit; } }

		/// <summary>Every live scene object, in creation order.</summary>
		public static List<GameObject> Live() { return objects.FindAll(g => !g.destroyed && g.activeInHierarchy); }

		public static void Pause(bool pause)
		{
			foreach (Component c in Behaviours()) Send(c, "OnApplicationPause", pause, true);
			foreach (Component c in Behaviours()) Send(c, "OnApplicationFocus", !pause, true);
		}

		public static void Run(int frames) { for (int i = 0; i < frames && !quit; i++) Frame(); }
		public static void RunSeconds(float seconds) { Run(Mathf.Max(1, (int)Math.Round(seconds / Step))); }

		// ---------- the frame ----------

		public static void Frame()
		{
			RunStarts();
			if (Time.timeScale > 0)
			{
				// Exactly one FixedUpdate and one physics step run per frame here, and time then
				// moves on by the fixed Step. In Unity, frame time varies, and FixedUpdate runs
				// zero or more times per frame to catch up with it.
				Call("FixedUpdate");
				Physics.Simulate(Step);
			}
			Call("Update");
			List<Action> now = later; later = new List<Action>();
			foreach (Action a in now) a();
			RunInvokes();
			RunCoroutines();
			Call("LateUpdate");
			GuiTexts.Clear();
			// OnGUI gets a single call per frame here. Unity calls it once per GUI event, so at
			// least for layout and again for repaint in each frame.
			Call("OnGUI");
			Time.Advance(Step);
			Input.EndFrame();
			FrameCount++;
			if (levelToLoad >= 0) { int l = levelToLoad; levelToLoad = -1; Load(l, true); LoadedAt = FrameCount; }
			for (int i = 0; i < doomed.Count; i++)
				if (doomed[i].Value <= Time.time) { DestroyNow(doomed[i].Key); doomed.RemoveAt(i--); }
		}

		/// <summary>The frame count when the last scene load took effect.</summary>
		public static int LoadedAt = -1;

		static List<Component> Behaviours()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in Live())
				foreach (Component c in g.components)
					if (c is MonoBehaviour && c.awoken) list.Add(c);
			return list;
		}

		/// <summary>A behaviour that is alive, enabled and on an active object gets its messages.</summary>
		static bool Running(Component c) { return !c.destroyed && ((Behaviour)c).enabled && c.go.activeInHierarchy; }

		static void Call(string message)
		{
			foreach (Component c in Behaviours())
				if (c.started && Running(c)) Send(c, message, null, false);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<Component> todo = Behaviours().FindAll(c => !c.started && ((Behaviour)c).enabled);
				if (todo.Count == 0) return;
				foreach (Component c in todo)
				{
					if (c.started || !Running(c)) continue;
					c.started = true;
					Send(c, "Start", null, false);
				}
			}
		}

		// ---------- scenes ----------

		internal static void RequestLoad(int index) { levelToLoad = index; }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		static void Load(int index, bool notify)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.persistent) DestroyNow(g);
			Application.level = index;
			Time.LevelLoaded();
			building = true;
			try { scenes[index].Value(); } finally { building = false; }
			AwakePending();
			if (notify)
				foreach (Component c in Behaviours()) Send(c, "OnLevelWasLoaded", index, true);
		}

		// ---------- objects ----------

		internal static void Register(GameObject g) { if (!g.prefab) objects.Add(g); }

		internal static void Added(Component c)
		{
			if (c.go.prefab) return;
			if (c is Collider || c is Rigidbody) Physics.Track(c);
			pendingAwake.Add(c);
			if (!building) AwakePending();
		}

		/// <summary>Awake then OnEnable for every waiting component whose object is active.</summary>
		static void AwakePending()
		{
			while (true)
			{
				Component c = pendingAwake.Find(x => !x.destroyed && x.go.activeInHierarchy);
				if (c == null) break;
				pendingAwake.Remove(c);
				c.awoken = true;
				if (c is MonoBehaviour)
				{
					Send(c, "Awake", null, false);
					if (Running(c)) Send(c, "OnEnable", null, false);
				}
			}
			pendingAwake.RemoveAll(x => x.destroyed);
		}

		internal static void ChangeActive(GameObject g, Action change)
		{
			List<Transform> tree = new List<Transform>(g.transform.GetComponentsInChildrenAll());
			List<bool> before = tree.ConvertAll(t => t.gameObject.activeInHierarchy);
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject o = tree[i].gameObject;
				bool now = o.activeInHierarchy;
				if (now == before[i] || o.prefab) continue;
				foreach (Component c in o.components.ToArray())
				{
					if (!(c is MonoBehaviour) || !c.awoken || !((Behaviour)c).enabled) continue;
					Send(c, now ? "OnEnable" : "OnDisable", null, false);
				}
				if (!now) coroutines.RemoveAll(co => co.owner.go == o);
			}
			if (!building) AwakePending();
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject g = obj as GameObject;
			if (g == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && c.awoken && Running(c)) Send(c, "OnDisable", null, false);
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			foreach (Transform t in g.transform.GetComponentsInChildrenAll())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components.ToArray())
						if (c is MonoBehaviour && c.awoken && ((Behaviour)c).enabled) Send(c, "OnDisable", null, false);
			// Destroying a GameObject here, like destroying a single component above, sends
			// OnDisable but never OnDestroy. Unity calls OnDestroy on each awoken behaviour it
			// destroys.
			g.transform.SetParentRaw(null);
			MarkDestroyed(g);
		}

		static void MarkDestroyed(GameObject g)
		{
			foreach (Transform t in g.transform.GetComponentsInChildrenAll())
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) c.destroyed = true;
			}
			objects.RemoveAll(o => o.destroyed);
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Live())
			{
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		internal static GameObject FindByPath(string path)
		{
			bool rootOnly = path.StartsWith("/");
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Live())
			{
				if (g.name != parts[0] || (rootOnly && g.transform.parent != null)) continue;
				if (parts.Length == 1) return g;
				Transform t = g.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		/// <summary>Copies a whole hierarchy with its components; references into the copied hierarchy point
		/// at the copies, also inside arrays.</summary>
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			bool wasPrefab = buildingPrefab;
			buildingPrefab = true;
			GameObject copy;
			try { copy = CopyTree(src.transform, null, map, made); } finally { buildingPrefab = wasPrefab; }
			copy.name = src.name + "(Clone)";
			foreach (Component c in made) Remap(c, map);
			copy.transform.position = pos ?? src.transform.position;
			copy.transform.rotation = rot ?? src.transform.rotation;
			bool wasBuilding = building;
			building = true;
			foreach (Transform t in copy.transform.GetComponentsInChildrenAll())
			{
				t.gameObject.prefab = buildingPrefab;
				Register(t.gameObject);
				foreach (Component c in t.gameObject.components) Added(c);
			}
			building = wasBuilding;
			if (!building) AwakePending();
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject s = src.gameObject;
			GameObject g = new GameObject(s.name);
			g.tag = s.tag; g.layer = s.layer; g.active = s.active;
			g.components.Clear();
			Transform t = src is RectTransform ? new RectTransform() : new Transform();
			t.go = g; t.name = s.name;
			g.tr = t;
			g.components.Add(t);
			t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
			t.SetParentRaw(parent);
			map[s] = g; map[src] = t;
			foreach (Component c in s.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component k = (Component)c.CloneShallow();
				k.awoken = k.started = false;
				map[c] = k;
				g.components.Add(k);
				made.Add(k);
			}
			foreach (Transform child in src.children) CopyTree(child, t, map, made);
			return g;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type type = c.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o)) f.SetValue(c, map[o]);
					else if (v is Object[] arr)
					{
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							Object e = (Object)copy.GetValue(i);
							if (!ReferenceEquals(e, null) && map.ContainsKey(e)) copy.SetValue(map[e], i);
						}
						f.SetValue(c, copy);
					}
				}
		}

		// ---------- messages ----------

		internal static void Send(GameObject g, string method, object arg, bool hasArg)
		{
			if (g.destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Send(c, method, arg, hasArg);
		}

		/// <summary>Calls a message by name, private or public; one that returns IEnumerator runs as a coroutine.</summary>
		internal static void Send(Component c, string method, object arg, bool hasArg)
		{
			MethodInfo m = Lookup(c.GetType(), method);
			if (m == null) return;
			Call(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
		}

		/// <summary>Calls a method of a component as the engine does: an exception is logged, and the frame goes on.</summary>
		public static void Call(Component c, MethodInfo m, object[] args)
		{
			object result;
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Log(c, m.Name, e.InnerException); return; }
			// Any message that returns IEnumerator starts a coroutine here, Update included. Unity
			// allows coroutines only for some messages such as Start, and reports an error for an
			// Update that is one.
			if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
		}

		static void Log(Component c, string where, Exception e)
		{
			string error = "[Exception] " + c.GetType().Name + "." + where + ": " + e;
			Errors.Add(error);
			Console.Error.WriteLine(error);
		}

		static MethodInfo Lookup(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == method && mi.GetParameters().Length <= 1) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		// ---------- Invoke and coroutines ----------

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.time > Time.time || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (i.target) Send(i.target, i.method, null, false);
			}
			invokes.RemoveAll(i => !i.target);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (co.waitingFor is Coroutine inner && !inner.done) continue;
				if (co.waitingFor is WWW www) www.Wait();
				Advance(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		/// <summary>Runs the coroutine to its next yield: null waits a frame, a WWW waits until it is done.</summary>
		static void Advance(Coroutine co)
		{
			co.waitingFor = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Log(co.owner, "coroutine", e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingFor = y;
				return;
			}
			co.done = true;
		}
	}

	internal static class TransformTree
	{
		/// <summary>This transform and all below it, active or not.</summary>
		internal static List<Transform> GetComponentsInChildrenAll(this Transform t)
		{
			List<Transform> list = new List<Transform> { t };
			for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
			return list;
		}
	}
}

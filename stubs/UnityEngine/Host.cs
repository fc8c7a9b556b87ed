// Host-facing part of the engine stand-in: plays Unity's part for a host (the start, the tests).
// It holds the build order and the callback that builds a named scene, runs frames (Start, physics,
// Update, invokes, coroutines, LateUpdate, destroys, a pending scene load), feeds the next frame's
// touches and keys, sends the device's application messages, fills a script's unset serialized
// references with blank objects as a scene file would, and clears the world and saved data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine { public IEnumerator routine; public string name; public object wait; public float resumeAt; public int frame; }
		internal class Invocation { public string name; public float at; public float rate; }

		public static string[] buildOrder = { "Splash", "MainMenu", "SinglePlayer", "OnlineMultiplayer", "LocalMultiplayer", "CreateYourArea" };
		public static Action<string> sceneBuilder;
		public static Func<string, string> urlRewrite;
		public static readonly List<string> openedUrls = new List<string>();
		public static readonly List<string> log = new List<string>();
		public static readonly List<Exception> errors = new List<Exception>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static string pendingScene;
		internal static bool building;
		static readonly List<Component> built = new List<Component>();
		static int frameCount;
		static Touch[] nextTouches = new Touch[0];
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();

		public static string DataPath { get { return Application.dataPath; } set { Application.dataPath = value; PlayerPrefs.Forget(); } }

		// Builds objects as a scene file does: references are wired first, then Awake and OnEnable run.
		public static void Build(Action build)
		{
			bool outer = !building;
			building = true;
			try { build(); }
			finally { if (outer) building = false; }
			if (!outer) return;
			Component[] made = built.ToArray();
			built.Clear();
			foreach (Component c in made) Fill(c);
			foreach (Component c in made)
				if (c.gameObject.activeInHierarchy && !c.destroyed) Wake(c);
		}

		// Unloads the scene (all but DontDestroyOnLoad objects) and builds the named one.
		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(g);
			Application.loadedLevelName = name;
			Application.loadedLevel = Array.IndexOf(buildOrder, name);
			Build(() => sceneBuilder?.Invoke(name));
		}

		public static void Touch(params Touch[] touches) { nextTouches = touches; }

		public static void Key(KeyCode key) { nextKeys.Add(key); }

		public static void Frame(float deltaTime = 1f / 60f)
		{
			frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.touches = nextTouches;
			nextTouches = new Touch[0];
			Input.keysDown.Clear();
			Input.keysDown.UnionWith(nextKeys);
			nextKeys.Clear();

			foreach (MonoBehaviour mb in Running())
				if (!mb.started) { mb.started = true; mb.Send("Start"); }
			// Physics moves once a frame by the scaled frame time, not in Unity's fixed steps, so
			// a longer deltaTime makes one larger step.
			Physics.Step(Time.deltaTime);
			foreach (MonoBehaviour mb in Running()) if (mb.started) mb.Send("Update");
			foreach (MonoBehaviour mb in Scripts().Where(s => s.gameObject.activeInHierarchy))
			{
				foreach (Invocation i in mb.invokes.ToArray())
				{
					if (Time.time < i.at || !mb.invokes.Contains(i)) continue;
					if (i.rate < 0f) mb.invokes.Remove(i);
					else i.at += Math.Max(i.rate, 0.0001f);
					mb.Send(i.name);
				}
				foreach (Routine r in mb.routines.ToArray())
					if (mb.routines.Contains(r) && Ready(r)) Step(mb, r);
			}
			foreach (MonoBehaviour mb in Running()) if (mb.started) mb.Send("LateUpdate");
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds; t += deltaTime) Frame(deltaTime);
		}

		public static void ApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }
		public static void ApplicationFocus(bool focused) { SendAll("OnApplicationFocus", focused); }
		public static void ApplicationQuit() { SendAll("OnApplicationQuit", null); }

		static void SendAll(string message, object value)
		{
			foreach (MonoBehaviour mb in Running()) mb.Send(message, value);
		}

		// Forgets the whole world and, unless told otherwise, the saved data.
		public static void Reset(bool clearData = true)
		{
			// Everything is only marked destroyed: no OnDisable or OnDestroy is sent, unlike an
			// unload in Unity.
			foreach (GameObject g in GameObject.all.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			GameObject.all.Clear();
			pendingDestroy.Clear();
			pendingScene = null;
			built.Clear();
			building = false;
			Physics.touching.Clear();
			Time.timeScale = 1f;
			Time.time = Time.deltaTime = 0f;
			Input.touches = nextTouches = new Touch[0];
			nextKeys.Clear();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			openedUrls.Clear();
			log.Clear();
			errors.Clear();
			urlRewrite = null;
			if (clearData && Directory.Exists(Application.dataPath)) Directory.Delete(Application.dataPath, true);
			PlayerPrefs.Forget();
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return GameObject.all.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return Scripts().Where(mb => mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy);
		}

		static bool Ready(Routine r)
		{
			if (r.frame >= frameCount) return false;
			if (r.wait is WaitForSeconds) return Time.time >= r.resumeAt;
			if (r.wait is WWW www) return www.isDone;
			return true;
		}

		internal static void Step(MonoBehaviour owner, Routine r)
		{
			bool more;
			try { more = r.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { owner.routines.Remove(r); return; }
			r.wait = r.routine.Current;
			r.frame = frameCount;
			if (r.wait is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (!mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) mb.Send("OnEnable");
		}

		internal static void Added(Component c)
		{
			if (building) built.Add(c);
			else if (c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void Activate(GameObject go)
		{
			if (building) return;
			foreach (GameObject g in go.Hierarchy().ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Wake(c);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				foreach (GameObject g in go.Hierarchy().Reverse().ToArray())
				{
					foreach (Component c in g.components.ToArray()) Remove(c);
					g.destroyed = true;
					GameObject.all.Remove(g);
				}
				go.transform.SetParent(null, false);
			}
			else if (o is Component c)
			{
				Remove(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Remove(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) mb.Send("OnDisable");
				mb.Send("OnDestroy");
				mb.routines.Clear();
				mb.invokes.Clear();
			}
			c.destroyed = true;
		}

		// Gives a script's unset serialized references blank objects, as a scene file would:
		// public fields (not HideInInspector) of an engine object type, and empty arrays.
		internal static void Fill(Component script)
		{
			if (!(script is MonoBehaviour) || script.GetType().Assembly == typeof(Object).Assembly) return;
			// Only public fields are filled; a private field marked SerializeField is left null.
			for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true) || f.GetValue(script) != null) continue;
					Type ft = f.FieldType;
					// Arrays of engine objects become empty. List fields and fields of the game's
					// own script types stay null, since only engine types get blanks.
					if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType())) f.SetValue(script, Array.CreateInstance(ft.GetElementType(), 0));
					else if (typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly) f.SetValue(script, Blank(ft, f.Name));
				}
		}

		static Object Blank(Type type, string name)
		{
			if (type == typeof(GameObject)) return new GameObject(name);
			if (type == typeof(Transform)) return new GameObject(name).transform;
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name).AddComponent(type);
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}

// Stand-in for the Unity 4 engine (UnityEngine), part 2: scripts, messages, timers, frames and levels.
// Engine is the stand-in's side that Unity's player has: the host in example/ registers the levels,
// sets the touches and runs the frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awakened, live, started;

		internal override void Reset()
		{
			base.Reset();
			awakened = live = started = false;
		}

		public void Invoke(string methodName, float time) { Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Engine.time + time, rate = -1 }); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Engine.time + time, rate = repeatRate });
		}

		public void CancelInvoke() { Engine.timers.RemoveAll(t => t.owner == this); }

		public void CancelInvoke(string methodName) { Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			Engine.Step(c);
			return c;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double at;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public double at;
			public float rate;
		}

		public const float FixedStep = 0.02f;
		const double Epsilon = 1e-6;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<GameObject> doomed = new List<GameObject>();
		static readonly List<string> levels = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static double time, levelLoadTime;
		internal static int frame;
		internal static string pendingLevel, loadedLevel;
		static bool loading;

		/// <summary>
		/// The touches of the coming frames, set by the host.
		/// </summary>
		public static Touch[] touches = new Touch[0];

		/// <summary>
		/// A fresh player: no objects, timers, levels or touches, time 0, prefs read anew and the
		/// service stand-ins signed out.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
				DestroyNow(go);
			objects.Clear();
			timers.Clear();
			routines.Clear();
			doomed.Clear();
			levels.Clear();
			builders.Clear();
			Physics2D.touching.Clear();
			time = levelLoadTime = 0;
			frame = 0;
			pendingLevel = loadedLevel = null;
			touches = new Touch[0];
			Time.timeScale = 1;
			AudioListener.volume = 1;
			Social.Active = null;
			PlayerPrefs.Load();
			ChartboostSDK.Chartboost.Reset();
			GooglePlayGames.PlayGamesPlatform.Reset();
			Soomla.Profile.SoomlaProfile.Reset();
		}

		public static void RegisterLevel(string name, Action build)
		{
			levels.Add(name);
			builders[name] = build;
		}

		internal static bool IsLive(GameObject go) { return !go.destroyed && !go.isPrefab; }

		internal static IEnumerable<GameObject> Active() { return objects.Where(go => IsLive(go) && go.activeInHierarchy).ToList(); }

		static List<MonoBehaviour> Scripts() { return objects.SelectMany(go => go.components).OfType<MonoBehaviour>().Where(m => m.live).ToList(); }

		internal static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) {
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
				methods[key] = found;
			}
			return found;
		}

		/// <summary>
		/// Calls a message on one script; as in Unity, an exception is logged and the frame goes on.
		/// </summary>
		internal static object Send(MonoBehaviour m, string name, params object[] args)
		{
			MethodInfo method = Method(m.GetType(), name, args.Length);
			if (method == null)
				return null;
			try {
				return method.Invoke(m, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Transform t in go.transform.Subtree().ToList())
				foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					Refresh(m);
		}

		internal static void Refresh(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
				Refresh(m);
		}

		/// <summary>
		/// Awake once on the first activation, then OnEnable and OnDisable as the script's enabled
		/// and active state changes. While a level is built nothing runs.
		/// </summary>
		internal static void Refresh(MonoBehaviour m)
		{
			if (loading)
				return;
			GameObject go = m.gameObject;
			if (m.destroyed || !IsLive(go) || !go.activeInHierarchy) {
				if (m.live) {
					m.live = false;
					Send(m, "OnDisable");
				}
				return;
			}
			if (!m.awakened) {
				m.awakened = true;
				Send(m, "Awake");
				if (m.destroyed || !go.activeInHierarchy)
					return;
			}
			if (m.enabled != m.live) {
				m.live = m.enabled;
				Send(m, m.live ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null && !doomed.Contains(go))
				doomed.Add(go);
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
				return;
			List<Transform> tree = go.transform.Subtree().ToList();
			foreach (Transform t in tree)
				foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>()) {
					if (m.live) {
						m.live = false;
						Send(m, "OnDisable");
					}
					if (m.awakened)
						Send(m, "OnDestroy");
				}
			foreach (Transform t in tree) {
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components)
					c.destroyed = true;
				objects.Remove(t.gameObject);
			}
			go.transform.SetParent(null);
			timers.RemoveAll(t => t.owner.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
		}

		static void DestroyDoomed()
		{
			foreach (GameObject go in doomed.ToList())
				DestroyNow(go);
			doomed.Clear();
		}

		/// <summary>
		/// Runs a coroutine up to its next yield: null waits a frame, WaitForSeconds waits game time.
		/// </summary>
		internal static void Step(Coroutine c)
		{
			routines.Remove(c);
			try {
				if (!c.routine.MoveNext())
					return;
			} catch (Exception e) {
				Debug.LogError(e);
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.at = time + (wait == null ? 0 : wait.seconds);
			c.frame = frame;
			routines.Add(c);
		}

		/// <summary>
		/// One frame: Start where due, FixedUpdate and triggers (not while timeScale is 0), Update,
		/// due Invokes and coroutines, LateUpdate, then destroys and a pending level load.
		/// </summary>
		public static void Frame()
		{
			frame++;
			Time.deltaTime = FixedStep * Time.timeScale;
			time += Time.deltaTime;
			if (Time.timeScale > 0) {
				Call("FixedUpdate");
				Physics2D.Step();
			}
			Call("Update");
			foreach (Timer t in timers.Where(t => time >= t.at - Epsilon).OrderBy(t => t.at).ToList()) {
				if (!timers.Contains(t))
					continue;
				if (t.rate > 0)
					t.at += t.rate;
				else
					timers.Remove(t);
				Send(t.owner, t.method);
			}
			foreach (Coroutine c in routines.Where(r => r.frame < frame && time >= r.at - Epsilon).ToList())
				if (c.owner.gameObject.activeInHierarchy)
					Step(c);
				else
					routines.Remove(c);
			Call("LateUpdate");
			DestroyDoomed();
			LoadPending();
		}

		static void StartNew()
		{
			foreach (MonoBehaviour m in Scripts().Where(s => !s.started)) {
				m.started = true;
				Send(m, "Start");
			}
		}

		static void Call(string message)
		{
			StartNew();
			foreach (MonoBehaviour m in Scripts().Where(s => s.started))
				if (m.live)
					Send(m, message);
		}

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad, builds the level with its Awakes held
		/// back until all its fields are set, sends OnLevelWasLoaded, and starts the new scripts
		/// before the level's first frame.
		/// </summary>
		public static void LoadPending()
		{
			if (pendingLevel == null)
				return;
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !(o.kept && IsLive(o))).ToList())
				DestroyNow(go);
			loading = true;
			try {
				builders[name]();
			} finally {
				loading = false;
			}
			loadedLevel = name;
			levelLoadTime = time;
			foreach (GameObject go in objects.ToList())
				foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
					Refresh(m);
			foreach (MonoBehaviour m in Scripts())
				Send(m, "OnLevelWasLoaded", levels.IndexOf(name));
			DestroyDoomed();
			StartNew();
		}

		internal static bool HasLevel(string name) { return builders.ContainsKey(name); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return Engine.loadedLevel; } }

		/// <summary>
		/// The level is loaded at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			if (Engine.HasLevel(name))
				Engine.pendingLevel = name;
			else
				Debug.LogError("Level '" + name + "' couldn't be loaded");
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}

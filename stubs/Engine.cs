// Stand-in for Unity's player loop, written for this project: scenes built by registered builders, a fixed step of
// 0.02 s a frame (Start, FixedUpdate, physics, Update, InvokeRepeating, coroutines, LateUpdate, OnGUI, then a pending
// LoadLevel or Quit), with Time, Application, Input, Screen, RenderSettings and Debug. Engine is the stand-in's own
// entry for the program that plays Unity's part: it registers scenes and feeds clicks, sliders, keys, axes and mouse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const int AwakeMessage = 0, StartMessage = 1, FixedUpdateMessage = 2, UpdateMessage = 3, LateUpdateMessage = 4, OnGUIMessage = 5, OnMouseDownMessage = 6, OnApplicationQuitMessage = 7;
		static readonly string[] messageNames = { "Awake", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnMouseDown", "OnApplicationQuit" };
		static readonly Dictionary<Type, MethodInfo[]> methods = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
		static bool loading;
		internal static string pendingLevel;
		internal static bool pendingQuit;
		internal static float time;
		internal static float levelStart;
		internal static readonly Stopwatch clock = Stopwatch.StartNew();

		// False once Application.Quit has been carried out.
		public static bool running { get; private set; } = true;

		// The controls of the last OnGUI pass, a line each.
		public static List<string> screen => GUI.screen;

		public static void AddScene(string name, Action build) => builders[name] = build;

		// An object outside the scene: not found, sent no messages, no physics.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			scene.Remove(go);
			go.prefab = true;
			return go;
		}

		// Starts the player anew with a scene, loaded now.
		public static void Load(string name)
		{
			foreach (GameObject go in scene.ToArray())
			{
				Destroy(go);
			}
			running = true;
			pendingLevel = name;
			EndFrame();
		}

		public static void Click(string text)
		{
			GUI.click = text;
			Step();
		}

		public static void Slide(string label, float value)
		{
			GUI.slides[label] = value;
			Step();
		}

		// A short press: held for five frames (0.1 s), down on the first.
		public static void Key(string name)
		{
			Input.held = name;
			for (int frame = 0; frame < 5; frame++)
			{
				Input.down = frame == 0;
				Frame();
			}
			Input.held = null;
			Frame();
		}

		public static void Axis(string name, float value)
		{
			Input.axes[name] = value;
			Step();
		}

		public static void Mouse(string objectName)
		{
			GameObject go = Find(objectName);
			if (go != null)
			{
				Send(go, OnMouseDownMessage);
			}
			Step();
		}

		public static void Wait(float seconds)
		{
			for (float t = 0f; t < seconds - 0.001f && running; t += Time.deltaTime)
			{
				Frame();
			}
		}

		public static void Quit()
		{
			Application.Quit();
			Frame();
		}

		// The frame that takes an input and the one that shows its result.
		static void Step()
		{
			Frame();
			Frame();
		}

		public static void Frame()
		{
			if (!running)
			{
				return;
			}
			StartAll();
			Broadcast(FixedUpdateMessage);
			Rigidbody.Step();
			Broadcast(UpdateMessage);
			invokes.RemoveAll(invoke => !invoke.owner.alive);
			foreach (Invocation invoke in invokes.ToArray())
			{
				if (invoke.next <= time)
				{
					invoke.next += invoke.rate;
					Run(() => invoke.method.Invoke(invoke.owner, null));
				}
			}
			// Each live coroutine steps once a frame whatever it yielded, so a yielded
			// WaitForSeconds or other instruction gives no wait here, unlike Unity, which holds
			// the routine until that instruction is done.
			foreach (var routine in routines.ToArray())
			{
				if (!routine.owner.alive || !Run(routine.routine.MoveNext))
				{
					routines.Remove(routine);
				}
			}
			Broadcast(LateUpdateMessage);
			GUI.BeginPass();
			Broadcast(OnGUIMessage);
			GUI.EndPass();
			EndFrame();
			time += Time.deltaTime;
		}

		static void EndFrame()
		{
			if (pendingQuit)
			{
				pendingQuit = false;
				running = false;
				foreach (Component c in Components())
				{
					Call(c, OnApplicationQuitMessage);
				}
			}
			else if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in scene.ToArray())
				{
					if (!go.keep)
					{
						Destroy(go);
					}
				}
				Application.loadedLevelName = level;
				levelStart = time;
				loading = true;
				builders[level]();
				loading = false;
				foreach (GameObject go in scene.ToArray())
				{
					Awake(go);
				}
				StartAll();
			}
		}

		// Start, before the first Update of each component that is awake.
		static void StartAll()
		{
			foreach (Component c in Components())
			{
				if (!c.started && c.awoken && c.alive && Enabled(c))
				{
					c.started = true;
					Call(c, StartMessage);
				}
			}
		}

		static List<Component> Components()
		{
			List<Component> all = new List<Component>();
			foreach (GameObject go in scene)
			{
				all.AddRange(go.components);
			}
			return all;
		}

		static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

		static void Broadcast(int message)
		{
			foreach (Component c in Components())
			{
				if (c.started && c.alive && Enabled(c))
				{
					Call(c, message);
				}
			}
		}

		static void Send(GameObject go, int message)
		{
			foreach (Component c in go.components.ToArray())
			{
				Call(c, message);
			}
		}

		static void Call(Component c, int message)
		{
			if (c.messages == null)
			{
				if (!methods.TryGetValue(c.GetType(), out MethodInfo[] found))
				{
					found = Array.ConvertAll(messageNames, n => c.GetType().GetMethod(n, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
					methods[c.GetType()] = found;
				}
				c.messages = Array.ConvertAll(found, m => m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), c, m));
			}
			if (c.messages[message] != null && c.alive)
			{
				Run(c.messages[message]);
			}
		}

		// Runs a call as Unity does: an exception is logged and the loop goes on.
		static void Run(Action call) => Run(() => { call(); return true; });

		static bool Run(Func<bool> call)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				string frame = Array.Find(e.StackTrace?.Split('\n') ?? new string[0], l => !l.Contains(" System.") && !l.Contains(" UnityScript."))?.Trim();
				Debug.Log(e.GetType().Name + ": " + e.Message + " " + frame);
				return false;
			}
		}

		internal static void Register(GameObject go) => scene.Add(go);

		internal static void Awake(GameObject go)
		{
			if (loading || go.prefab)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!c.awoken)
				{
					c.awoken = true;
					Call(c, AwakeMessage);
				}
			}
		}

		internal static void Destroy(GameObject go)
		{
			go.destroyed = true;
			scene.Remove(go);
		}

		internal static GameObject Find(string name) => scene.Find(go => go.name == name);

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (Run(routine.MoveNext))
			{
				routines.Add((owner, routine));
			}
			return new Coroutine();
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string name, float delay, float rate)
		{
			MethodInfo method = owner.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			invokes.Add(new Invocation { owner = owner, method = method, next = time + delay, rate = rate });
		}

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public MethodInfo method;
			public float next;
			public float rate;
		}
	}

	public static class Time
	{
		public static float time => Engine.time;
		/// <summary>
		/// Always 0.02, in Update as in FixedUpdate, unlike Unity, where deltaTime in Update is the
		/// real length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float timeSinceLevelLoad => Engine.time - Engine.levelStart;
		public static float realtimeSinceStartup => (float)Engine.clock.Elapsed.TotalSeconds;
		/// <summary>
		/// Only stored: nothing here clamps the step with it, as Unity does.
		/// </summary>
		public static float maximumDeltaTime { get; set; } = 0.33f;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) => Engine.pendingLevel = name;

		public static void Quit() => Engine.pendingQuit = true;
	}

	public static class Input
	{
		internal static string held;
		internal static bool down;
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(string name) => held == name;

		public static bool GetKeyDown(string name) => down && held == name;

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1024 by 768, unlike Unity, which gives the size of the actual window or screen.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
	}

	public static class RenderSettings
	{
		/// <summary>
		/// Only stored: turning fog on draws nothing here, unlike Unity's renderer.
		/// </summary>
		public static bool fog { get; set; }
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard output rather than to Unity's console and log file.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}
}

// Stand-in for the Unity player itself: the world of objects, the frame loop in Unity's order (Start, Update,
// coroutines, animators, LateUpdate, end of frame), level loading through the host's builders, and the engine
// services the game reads (Application, Time, Debug, Resources, PlayerPrefs, Screen, Input).
// EngineHost holds the few host-facing members (documented where declared) that example/ and tests/ use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: what Unity's player does around the game's scripts.</summary>
	public static class EngineHost
	{
		internal static World world = new World();

		/// <summary>Builds the objects of a level; called with the level's name when the game loads it.</summary>
		public static Action<string> levelBuilder;

		/// <summary>The folder Resources.Load reads from (default: "Resources" beside the binaries).</summary>
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The folder behind Application.persistentDataPath (default: "save" in the working folder).</summary>
		public static string dataPath = Path.GetFullPath("save");

		/// <summary>True once the game has called Application.Quit.</summary>
		public static bool quitRequested;

		/// <summary>Every error the game logged or threw (Debug.LogError, exceptions in scripts), in order.</summary>
		public static readonly List<string> errors = new List<string>();

		/// <summary>Screen size in pixels and dots per inch.</summary>
		public static int screenWidth = 1024, screenHeight = 768;
		public static float screenDpi = 160;

		/// <summary>Input for the next frame: the mouse position, the buttons released, the touches, the wheel ("Mouse ScrollWheel"), any key.
		/// Cleared after each frame, except the mouse position.</summary>
		public static Vector3 mousePosition;
		public static bool[] mouseButtonUp = new bool[3];
		public static Touch[] touches = new Touch[0];
		public static float scrollWheel;
		public static bool anyKey;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Unknown;

		/// <summary>Destroys every object, forgets every pending load and restarts time: a fresh world.</summary>
		public static void Reset()
		{
			world = new World();
			quitRequested = false;
			errors.Clear();
			ClearInput();
		}

		/// <summary>Runs one frame of Time.deltaTime seconds.</summary>
		public static void Step()
		{
			world.Step();
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
				world.Step();
		}

		/// <summary>Clicks an NGUI object during the next frame's Update, as NGUI's camera does.</summary>
		public static void Click(GameObject go)
		{
			world.clicks.Add(go);
		}

		/// <summary>Finds an active object by its name, or by the end of its path ("Panel/Continue").</summary>
		public static GameObject Find(string name)
		{
			return world.objects.FirstOrDefault(o => o.activeInHierarchy && ("/" + PathOf(o.transform)).EndsWith("/" + name));
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
		}

		internal static void ClearInput()
		{
			mouseButtonUp = new bool[3];
			touches = new Touch[0];
			scrollWheel = 0;
			anyKey = false;
		}
	}

	class World
	{
		internal readonly List<GameObject> objects = new List<GameObject>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Object> destroyQueue = new List<Object>();
		internal readonly List<GameObject> clicks = new List<GameObject>();
		/// <summary>The trigger and body colliders touching since the last frame.</summary>
		internal HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		internal string levelToLoad;
		internal int frame;
		internal double time, levelLoadTime;
		internal float deltaTime = 0.02f;
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		internal Object[] AllOfType(Type type, bool includeInactive)
		{
			return objects.ToArray().Where(o => !o.destroyed && (includeInactive || o.activeInHierarchy))
				.SelectMany(o => type == typeof(GameObject) ? new Object[] { o } : o.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray()).ToArray();
		}

		internal IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			return AllOfType(typeof(MonoBehaviour), false).Cast<MonoBehaviour>().Where(b => b.enabled);
		}

		static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				messages[key] = m;
			}
			return m;
		}

		/// <summary>Sends a Unity message to a behaviour: runs it, or starts it as a coroutine where it returns one.</summary>
		internal static void Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = FindMessage(b.GetType(), name);
			if (m == null || m.GetParameters().Length != args.Length)
				return;
			try
			{
				object result = m.Invoke(b, args);
				if (result is IEnumerator)
					b.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		/// <summary>Sends a message to every script of an object, as Unity's SendMessage does.</summary>
		internal static void SendToObject(GameObject go, string name, params object[] args)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToArray())
				Send(b, name, args);
		}

		/// <summary>Sends a message to every started script that is still enabled and active when its turn comes.</summary>
		void Broadcast(string name, Func<MonoBehaviour, bool> where = null)
		{
			foreach (MonoBehaviour b in LiveBehaviours().Where(b => b.started && (where == null || where(b))).ToArray())
				if (b.enabled && b.gameObject.activeInHierarchy)
					Send(b, name);
		}

		internal static bool HasMessage(MonoBehaviour b, string name)
		{
			return FindMessage(b.GetType(), name) != null;
		}

		static void Report(Exception e)
		{
			EngineHost.errors.Add(e.ToString());
			Console.WriteLine(e);
		}

		internal void Step()
		{
			frame++;
			time += deltaTime;
			for (MonoBehaviour[] pending; (pending = LiveBehaviours().Where(b => !b.started).ToArray()).Length > 0; )
				foreach (MonoBehaviour b in pending)
				{
					b.started = true;
					Send(b, "Start");
				}
			Physics.SimulateTriggers();
			foreach (GameObject go in clicks.ToArray())
				global::UIEventListener.Click(go);
			clicks.Clear();
			Broadcast("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.stopped && !c.finished && !c.waitChild && !c.waitEndOfFrame && (c.waitUntil >= 0 ? time >= c.waitUntil - 1e-6 : c.waitFrame < frame))
					Advance(c);
			Animator.UpdateAll();
			Broadcast("LateUpdate");
			Broadcast("OnPostRender", b => b.GetComponent<Camera>() != null);
			Broadcast("OnGUI");
			EndOfFrame();
		}

		void EndOfFrame()
		{
			foreach (Coroutine c in coroutines.Where(c => c.waitEndOfFrame).ToArray())
			{
				c.waitEndOfFrame = false;
				if (!c.stopped)
					Advance(c);
			}
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue)
					DestroyNow(o);
			}
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToArray())
					DestroyNow(o);
				levelToLoad = null;
				levelLoadTime = time;
				if (EngineHost.levelBuilder != null)
					EngineHost.levelBuilder(level);
			}
			EngineHost.ClearInput();
		}

		void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyNow(c);
				go.destroyed = true;
				objects.Remove(go);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				return;
			}
			MonoBehaviour b = o as MonoBehaviour;
			if (b != null)
			{
				b.StopAllCoroutines();
				if (b.started)
					Send(b, "OnDestroy");
			}
			o.destroyed = true;
		}

		internal void Stop(Coroutine c)
		{
			c.stopped = true;
			coroutines.Remove(c);
		}

		/// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
		internal void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				Stop(c);
				return;
			}
			c.waitUntil = -1;
			c.waitChild = false;
			c.waitFrame = frame;
			if (!more)
			{
				c.finished = true;
				coroutines.Remove(c);
				foreach (Coroutine w in c.waiters.ToArray())
					if (!w.stopped)
						Advance(w);
				return;
			}
			object current = c.routine.Current;
			if (current is WaitForSeconds)
				c.waitUntil = time + ((WaitForSeconds)current).seconds;
			else if (current is WaitForEndOfFrame)
				c.waitEndOfFrame = true;
			else if (current is Coroutine && !((Coroutine)current).finished)
			{
				c.waitChild = true;
				((Coroutine)current).waiters.Add(c);
			}
		}
	}

	public static class Application
	{
		public static bool genuineCheckAvailable
		{
			get { return true; }
		}

		/// <summary>The licence check: this copy is never genuine.</summary>
		public static bool genuine
		{
			get { return false; }
		}

		public static bool isLoadingLevel
		{
			get { return EngineHost.world.levelToLoad != null; }
		}

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.dataPath);
				return EngineHost.dataPath;
			}
		}

		public static void LoadLevel(string name)
		{
			EngineHost.world.levelToLoad = name;
		}

		public static void Quit()
		{
			EngineHost.quitRequested = true;
		}
	}

	public static class Time
	{
		/// <summary>The length of every frame; the host may set it.</summary>
		public static float deltaTime
		{
			get { return EngineHost.world.deltaTime; }
			set { EngineHost.world.deltaTime = value; }
		}

		public static float time
		{
			get { return (float)EngineHost.world.time; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(EngineHost.world.time - EngineHost.world.levelLoadTime); }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			EngineHost.errors.Add(message + "");
			Console.WriteLine("Error: " + message);
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}
	}

	public static class Resources
	{
		/// <summary>The path matches whatever its case, as in Unity (the game spells some levels in two cases, HallRoomForward and HallroomForward, and the data holds one folder for both).</summary>
		public static Object Load(string path)
		{
			string root = EngineHost.resourcesPath;
			string file = Directory.Exists(root) ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).FirstOrDefault(f =>
				string.Equals(Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase)) : null;
			if (file == null)
				return null;
			if (Path.GetExtension(file) == ".wav")
			{
				// A plain PCM wave: the byte rate at offset 28, the sound after the 44-byte header.
				byte[] wave = File.ReadAllBytes(file);
				return new AudioClip { name = Path.GetFileName(path), length = (wave.Length - 44) / (float)BitConverter.ToInt32(wave, 28) };
			}
			return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return EngineHost.world.AllOfType(type, true);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static float GetFloat(string key)
		{
			return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
		}

		public static int GetInt(string key)
		{
			return HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return EngineHost.screenWidth; }
		}

		public static int height
		{
			get { return EngineHost.screenHeight; }
		}

		public static float dpi
		{
			get { return EngineHost.screenDpi; }
		}
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public enum DeviceOrientation
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return EngineHost.mousePosition; }
		}

		public static bool GetMouseButtonUp(int button)
		{
			return EngineHost.mouseButtonUp[button];
		}

		public static bool anyKey
		{
			get { return EngineHost.anyKey; }
		}

		public static float GetAxis(string axisName)
		{
			return axisName == "Mouse ScrollWheel" ? EngineHost.scrollWheel : 0;
		}

		public static int touchCount
		{
			get { return EngineHost.touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return EngineHost.touches[index];
		}

		public static Touch[] touches
		{
			get { return EngineHost.touches; }
		}

		public static DeviceOrientation deviceOrientation
		{
			get { return EngineHost.deviceOrientation; }
		}
	}
}

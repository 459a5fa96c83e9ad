// What every test shares: a fresh engine world with the example's level builders and its own data folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// EngineHost is static and shared, so the assembly runs tests one at a time. Each test resets it
/// in the constructor and again in Dispose, so no level, flag or error list carries over.
/// </summary>
public abstract class Harness : IDisposable
{
	/// <summary>
	/// Every test gets its own temp folder for save files. Dispose deletes it, so a save from one
	/// test is never seen by another.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "cs-tests-" + Guid.NewGuid().ToString("N"));

	/// <summary>What a test adds to a level beside the example's rig, by level name: its waypoints, doors, people, props.</summary>
	protected readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

	protected Harness()
	{
		EngineHost.Reset();
		EngineHost.dataPath = dataPath;
		// The example's builder runs first, so a test's additions can already find its rig (the
		// Scene object, the main camera, Peter). A test's builder runs every time that level
		// loads, including reloads.
		EngineHost.levelBuilder = level =>
		{
			Levels.Build(level);
			Action build;
			if (scenes.TryGetValue(level, out build))
				build();
		};
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}

	/// <summary>Loads a level as the game does and runs frames until its scene has started.</summary>
	protected void Load(string level, int frames = 10)
	{
		Application.LoadLevel(level);
		EngineHost.Step(frames);
	}

	/// <summary>A prop: an object with a box collider and the given script, at a position.</summary>
	protected static T Prop<T>(string name, Vector3 position, Transform parent = null) where T : Component
	{
		GameObject go = Levels.Make(name, parent, typeof(BoxCollider));
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	/// <summary>A waypoint navigator whose waypoints ("name0", "name1" ...) stand at the points, each linked to the next.</summary>
	protected static CSWaypointNavigator Waypoints(string name, params Vector3[] points)
	{
		CSWaypointNavigator navigator = Levels.Make(name, null).AddComponent<CSWaypointNavigator>();
		CSWaypoint previous = null;
		for (int i = 0; i < points.Length; i++)
		{
			CSWaypoint waypoint = Levels.Make(name + i, navigator.transform).AddComponent<CSWaypoint>();
			waypoint.transform.position = points[i];
			// Links go forward only: each waypoint gets one connection, to the next, and the last
			// gets none.
			if (previous != null)
				previous.connections = new[] { waypoint };
			previous = waypoint;
		}
		return navigator;
	}

	protected static CSScene Scene
	{
		get { return GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>(); }
	}

	class Invoker : MonoBehaviour
	{
		public Action action;

		void Update()
		{
			// Destroy is deferred to the end of the frame, so the action still runs this frame.
			// Because it is queued before the call, the invoker is gone even if the action throws,
			// and the action never runs twice.
			Destroy(gameObject);
			action();
		}
	}

	/// <summary>Runs a call during the next frame's Update, where the game's own input handlers run, then the given frames.</summary>
	protected static void During(Action action, int frames = 10)
	{
		new GameObject("Invoker").AddComponent<Invoker>().action = action;
		EngineHost.Step(frames);
	}

	protected static void Click(string name, int frames = 5)
	{
		GameObject target = EngineHost.Find(name);
		Assert.True(target != null, "nothing named " + name);
		EngineHost.Click(target);
		EngineHost.Step(frames);
	}
}

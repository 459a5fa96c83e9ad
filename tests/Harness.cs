// What every test shares: a fresh engine world with the example's level builders and its own data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "cs-tests-" + Guid.NewGuid().ToString("N"));

	protected Harness()
	{
		EngineHost.Reset();
		EngineHost.dataPath = dataPath;
		EngineHost.levelBuilder = Levels.Build;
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

	protected static CSScene Scene
	{
		get { return GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>(); }
	}

	class Invoker : MonoBehaviour
	{
		public Action action;

		void Update()
		{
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

// Peter walks the waypoints, turns, handles things, taps to walk; the camera follows him.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : Harness
{
	class Waiter : MonoBehaviour
	{
		public bool done;

		public IEnumerator Wait(Coroutine c)
		{
			yield return c;
			done = true;
		}
	}

	static CSCharacterController Peter
	{
		get { return Scene.mainCharacter; }
	}

	/// <summary>Runs frames until the coroutine ends, calling watch after each; fails after max frames.</summary>
	static void Run(Coroutine c, Action watch = null, int max = 3000)
	{
		Waiter w = new GameObject("Waiter").AddComponent<Waiter>();
		w.StartCoroutine(w.Wait(c));
		for (int i = 0; !w.done; i++)
		{
			Assert.True(i < max, "still running after " + max + " frames");
			EngineHost.Step();
			if (watch != null)
				watch();
		}
		UnityEngine.Object.Destroy(w.gameObject);
	}

	static CSWaypoint Waypoint(CSWaypointNavigator navigator, string name, float x, float z, params CSWaypoint[] links)
	{
		CSWaypoint w = Levels.Make(name, navigator.transform).AddComponent<CSWaypoint>();
		w.transform.position = new Vector3(x, 0, z);
		w.connections = links;
		return w;
	}

	static float Flat(Vector3 a, Vector3 b)
	{
		return new Vector2(a.x - b.x, a.z - b.z).magnitude;
	}

	static float Facing(Vector3 point)
	{
		Vector3 to = point - Peter.transform.position;
		to.y = 0;
		return Vector3.Angle(Peter.transform.forward, to);
	}

	[Fact]
	public void PeterWalksTheShortestOpenPathAndTurnsToFaceThings()
	{
		Levels.GameScene("HallRoom");
		CSWaypointNavigator floor = Levels.Make("Floor", null).AddComponent<CSWaypointNavigator>();
		floor.baseWaypoints = new CSWaypoint[0];
		CSWaypoint a = Waypoint(floor, "A", 0, 0);
		CSWaypoint c = Waypoint(floor, "C", 4, 0);
		CSWaypoint b = Waypoint(floor, "B", 2, -2, a, c);
		CSWaypoint d = Waypoint(floor, "D", 2, 4, a, c);
		CSWaypoint island = Waypoint(floor, "Island", 9, 9);
		EngineHost.Step(5);

		float nearB = 99, nearD = 99;
		Action watch = () => { nearB = Mathf.Min(nearB, Flat(Peter.transform.position, b.transform.position)); nearD = Mathf.Min(nearD, Flat(Peter.transform.position, d.transform.position)); };
		Run(Peter.MoveTo(c), watch);
		Assert.True(Flat(Peter.transform.position, c.transform.position) < 0.4f);
		Assert.True(nearB < b.size && nearD > 3, "went by B, not D");
		Assert.True(Peter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"));

		Run(Peter.RotateTowards(new Vector3(4, 0, -5)));
		Assert.True(Facing(new Vector3(4, 0, -5)) < 15);
		Run(Peter.RotateTowards(d.gameObject));
		Assert.True(Facing(d.transform.position) < 15);

		b.waypointEnabled = false;
		nearB = nearD = 99;
		Run(Peter.MoveTo(a), watch);
		Assert.True(Flat(Peter.transform.position, a.transform.position) < 0.4f);
		Assert.True(nearD < d.size && nearB > 2, "went by D, not the disabled B");

		Vector3 before = Peter.transform.position;
		Run(Peter.MoveTo(island));
		Assert.Equal(before, Peter.transform.position);

		Assert.True(Peter.TryAllocateControl());
		Assert.False(Peter.TryAllocateControl());
		Peter.DeallocateControl();
		Assert.True(Peter.TryAllocateControl());
		Assert.Empty(EngineHost.errors);
	}
}

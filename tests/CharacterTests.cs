// Peter walks the waypoints, turns, handles things, taps to walk; the camera follows him.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : Harness
{
	/// <summary>
	/// Helper behaviour that yields on another coroutine, so done becomes true only once that
	/// coroutine has finished; Run polls the flag between frames.
	/// </summary>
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
		// A fresh throwaway object hosts the waiting coroutine and is destroyed at the end, so no
		// waiter outlives the Run call that made it.
		Waiter w = new GameObject("Waiter").AddComponent<Waiter>();
		w.StartCoroutine(w.Wait(c));
		// The limit is checked before each step, so with the default max of 3000 at most 3000
		// frames run before the assert fails; watch sees the state after every frame, never before
		// the first.
		for (int i = 0; !w.done; i++)
		{
			Assert.True(i < max, "still running after " + max + " frames");
			EngineHost.Step();
			if (watch != null)
				watch();
		}
		UnityEngine.Object.Destroy(w.gameObject);
	}

	/// <summary>
	/// Creates a waypoint as a child of the navigator at ground height; links are stored only on
	/// this waypoint and may contain null, as the labyrinth test passes.
	/// </summary>
	static CSWaypoint Waypoint(CSWaypointNavigator navigator, string name, float x, float z, params CSWaypoint[] links)
	{
		CSWaypoint w = Levels.Make(name, navigator.transform).AddComponent<CSWaypoint>();
		w.transform.position = new Vector3(x, 0, z);
		w.connections = links;
		return w;
	}

	/// <summary>
	/// Horizontal distance only, ignoring height: (0,5,0) and (3,0,4) give 5.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b)
	{
		return new Vector2(a.x - b.x, a.z - b.z).magnitude;
	}

	/// <summary>
	/// Degrees between Peter's forward and the level direction to the point; zeroing y keeps a
	/// raised target from adding to the angle.
	/// </summary>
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
		CSWaypoint a = Waypoint(floor, "A", 0, 0);
		CSWaypoint c = Waypoint(floor, "C", 4, 0);
		// Routes from A to C both take two legs: via B each leg is sqrt(8), about 2.83, via D
		// sqrt(20), about 4.47, so the shortest path runs by B.
		CSWaypoint b = Waypoint(floor, "B", 2, -2, a, c);
		CSWaypoint d = Waypoint(floor, "D", 2, 4, a, c);
		// Island has no connections, so later MoveTo(island) must leave Peter exactly where he
		// stands.
		CSWaypoint island = Waypoint(floor, "Island", 9, 9);
		EngineHost.Step(5);

		// 99 is a sentinel far above any real gap; watch keeps the smallest horizontal distance to
		// B and D seen over a walk.
		float nearB = 99, nearD = 99;
		bool footsteps = false;
		Action watch = () => { nearB = Mathf.Min(nearB, Flat(Peter.transform.position, b.transform.position)); nearD = Mathf.Min(nearD, Flat(Peter.transform.position, d.transform.position)); };
		// footsteps latches true if on any frame the audio source is playing the looping clip
		// named FootstepsMale.
		Run(Peter.MoveTo(c), () => { watch(); footsteps = footsteps || Peter.audio.isPlaying && Peter.audio.loop && Peter.audio.clip?.name == "FootstepsMale"; });
		Assert.True(Flat(Peter.transform.position, c.transform.position) < 0.4f && footsteps);
		// D sits 4 units off the straight A-C line, so nearD above 3 shows the walk never swung
		// toward D.
		Assert.True(nearB < b.size && nearD > 3, "went by B, not D");
		Assert.True(Peter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"));

		Run(Peter.RotateTowards(new Vector3(4, 0, -5)));
		Assert.True(Facing(new Vector3(4, 0, -5)) < 15);
		Run(Peter.RotateTowards(d.gameObject));
		Assert.True(Facing(d.transform.position) < 15);

		// With B disabled, the only remaining route from C back to A goes through D.
		b.waypointEnabled = false;
		nearB = nearD = 99;
		Run(Peter.MoveTo(a), watch);
		Assert.True(Flat(Peter.transform.position, a.transform.position) < 0.4f);
		Assert.True(nearD < d.size && nearB > 2, "went by D, not the disabled B");
		// The target spot is offset 0.3 by 0.2 from A; RotateTowardsWithMatching must bring Peter
		// to within 0.05 of it while turning to face C.
		Vector3 spot = a.transform.position + new Vector3(0.3f, 0, 0.2f);
		Run(Peter.RotateTowardsWithMatching(c.transform.position, spot));
		Assert.True(Facing(c.transform.position) < 15 && Flat(Peter.transform.position, spot) < 0.05f);
		EngineHost.Step(300);
		spot = a.transform.position;
		Vector3 last = Peter.transform.position;
		float leap = 0;
		// leap records the largest horizontal move between consecutive frames; staying under 0.1
		// shows Peter moves onto the spot gradually rather than in one jump.
		Run(Peter.RotateTowardsWithMatching(b.transform.position, spot), () => { leap = Mathf.Max(leap, Flat(Peter.transform.position, last)); last = Peter.transform.position; });
		Assert.True(Facing(b.transform.position) < 15 && Flat(Peter.transform.position, spot) < 0.05f && leap < 0.1f);

		Vector3 before = Peter.transform.position;
		Run(Peter.MoveTo(island));
		// Assert.Equal uses the stub's Equals, which compares each component exactly, so even a
		// tiny drift toward the island fails.
		Assert.Equal(before, Peter.transform.position);
		a.waypointEnabled = false;
		nearD = 99;
		Run(Peter.MoveTo(c), watch);
		// With A disabled, nearD above 3 shows the walk to C did not go around through D.
		Assert.True(Flat(Peter.transform.position, c.transform.position) < 0.4f && nearD > 3, "set off from C, not from the disabled A");

		// Control is exclusive: a second allocation fails while the first is held, and
		// deallocating lets the next one succeed.
		Assert.True(Peter.TryAllocateControl());
		Assert.False(Peter.TryAllocateControl());
		Peter.DeallocateControl();
		Assert.True(Peter.TryAllocateControl());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PeterHandlesThingsAndEachActionRunsToItsEnd()
	{
		Levels.GameScene("HallRoom");
		EngineHost.Step(5);
		Animator animator = Peter.GetComponent<Animator>();
		Func<string, bool> inState = s => animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + s);
		var seen = new System.Collections.Generic.HashSet<string>();
		// Records the current state's name hash as a string on every watched frame; wasIn builds
		// the same string from a full state path, so brief states count even if they are over by
		// the time an action ends.
		Action watch = () => seen.Add(animator.GetCurrentAnimatorStateInfo(0).nameHash + "");
		Func<string, bool> wasIn = s => seen.Contains(Animator.StringToHash("Base Layer." + s) + "");
		GameObject glass = Levels.Make("Glass", null), bottle = Levels.Make("Bottle", null);
		glass.transform.position = new Vector3(0.2f, 0.9f, 0.5f);
		bottle.transform.position = new Vector3(-0.2f, 0.9f, 0.5f);
		Vector3 table = glass.transform.position, shelf = bottle.transform.position;

		Run(Peter.PickUp(glass), watch);
		Run(Peter.Grab(glass), watch);
		// Moving and turning Peter after the grab, then one frame, checks that the held glass
		// follows the pick-up hand exactly.
		Peter.transform.position += new Vector3(1, 0, 0);
		Peter.transform.Rotate(0, 90, 0);
		EngineHost.Step();
		Assert.Equal(Peter.pickUpHand.transform.position, glass.transform.position);
		Quaternion held = glass.transform.rotation;
		Run(Peter.Attack());
		// The attack must leave the held glass's rotation within 1 degree of what it was.
		Assert.True(Quaternion.Angle(held, glass.transform.rotation) < 1);
		Run(Peter.StartEarsdropping(), watch);
		Assert.True(inState("Earsdrop"));
		Run(Peter.EndEarsdropping(), watch);
		// After Place the glass stays at the table even when Peter moves away, so it is no longer
		// attached to the hand.
		Run(Peter.Place(table), watch);
		Assert.Equal(table, glass.transform.position);
		Peter.transform.position = Vector3.zero;
		EngineHost.Step();
		Assert.Equal(table, glass.transform.position);

		int drunk = 0, poured = 0;
		// Each callback counts once per action: two drink actions give drunk 2, one pour gives
		// poured 1, and both objects end where they started.
		Run(Peter.DrinkFromGlass(glass, () => drunk++, Vector3.zero), watch);
		Run(Peter.DrinkFromGlass2(glass, () => drunk++, Vector3.zero), watch);
		Run(Peter.Pour(bottle, glass, () => poured++, Vector3.zero), watch);
		Assert.Equal(2, drunk);
		Assert.Equal(1, poured);
		Assert.Equal(table, glass.transform.position);
		Assert.Equal(shelf, bottle.transform.position);
		Run(Peter.Faceroll(), watch);
		Run(Peter.SpecialSpeech(1), watch);
		// Two more frames and a final watch call record the state reached after the last action,
		// which Run does not sample past its end.
		EngineHost.Step(2);
		watch();
		foreach (string state in new[] { "PickUp", "Earsdrop", "Drink", "Pour", "Faceroll", "Special Speech" })
			Assert.True(wasIn(state), state);

		// After 250 frames of sitting the animator's body position must equal the seat exactly.
		Vector3 seat = new Vector3(0.3f, 0.5f, 0.8f);
		Peter.StartSit(seat);
		EngineHost.Step(250);
		Assert.True(inState("Sit"));
		Assert.Equal(seat, animator.bodyPosition);
		Peter.EndSit();
		EngineHost.Step(60);
		Assert.True(inState("Idle"));
		// Each pair starts a pose and ends it; the state must be entered within 3 frames and Idle
		// regained within 3 frames after the end call.
		foreach (var (begin, end, state) in new (Action, Action, string)[] { (Peter.BeginCrouch, Peter.EndCrouch, "Crouch"), (() => Peter.StartClimb(1), Peter.EndClimb, "Climbing"), (Peter.StartTalk, Peter.EndTalk, "Talk") })
		{
			begin();
			EngineHost.Step(3);
			Assert.True(inState(state), state);
			end();
			EngineHost.Step(3);
			Assert.True(inState("Idle"), state);
		}
		Peter.Faint();
		EngineHost.Step(30);
		Assert.True(inState("Faint"));
		Assert.Empty(EngineHost.errors);
	}

	static CSCameraWaypoint CameraView(string name, float x, float z, float cameraX, float cameraZ)
	{
		// A camera view is a point on the ground with a camera location 2 units up; East puts the
		// camera at x 5 beside a point at x 0, South puts it at z -5 below a point at z 0.
		CSCameraWaypoint w = Levels.Make(name, null).AddComponent<CSCameraWaypoint>();
		w.transform.position = new Vector3(x, 0, z);
		w.cameraLocation = Levels.Make(name + " Camera", null).transform;
		w.cameraLocation.position = new Vector3(cameraX, 2, cameraZ);
		return w;
	}

	[Fact]
	public void CameraFollowsPeterZoomsBetweenItsLimitsAndBlendsToAnotherView()
	{
		Levels.GameScene("HallRoom");
		CSCameraController cam = Camera.main.GetComponent<CSCameraController>();
		cam.waypointNavigator = Levels.Make("CameraViews", null).AddComponent<CSCameraWaypointNavigator>();
		// Peter starts near the East view and is later moved next to the South view at (10, 0,
		// 0.5), so the camera's side reveals which view is active.
		cam.waypointNavigator.waypoints = new[] { CameraView("East", 0, 1, 5, 1), CameraView("South", 10, 0, 10, -5) };
		EngineHost.Step(5);
		// sight is the vector from the camera to the target raised by yOffset; looksAt accepts
		// under 0.1 degree between it and the camera's forward.
		Func<GameObject, Vector3> sight = target => target.transform.position + Vector3.up * cam.yOffset - cam.transform.position;
		Func<GameObject, bool> looksAt = target => Vector3.Angle(cam.transform.forward, sight(target)) < 0.1f;
		Assert.True(looksAt(Peter.gameObject));
		// The camera must sit at its set distance from the raised target, checked to 2 decimal
		// places.
		Assert.Equal(cam.distance, sight(Peter.gameObject).magnitude, 2);
		Assert.True(cam.transform.position.x > 2, "seen from the east");
		Peter.transform.position = new Vector3(10, 0, 0.5f);
		EngineHost.Step();
		Assert.True(looksAt(Peter.gameObject));
		Assert.True(cam.transform.position.z < -2, "seen from the south");

		// Scrolling in for 100 frames must reach minDistance; scrolling out afterwards must reach
		// maxDistance, so both limits hold.
		EngineHost.scrollWheel = 1;
		EngineHost.Step(100);
		Assert.Equal(cam.minDistance, sight(Peter.gameObject).magnitude, 2);
		for (int i = 0; i < 5; i++)
		{
			EngineHost.scrollWheel = -1;
			EngineHost.Step();
		}
		EngineHost.Step(100);
		Assert.Equal(cam.maxDistance, sight(Peter.gameObject).magnitude, 2);
		// Pinch gesture: the two touches were 180 pixels apart before their deltas and 200 after,
		// a gap widened by 20, so the expected target distance falls by 20/15, about 1.33, from
		// maxDistance.
		EngineHost.touches = new[] {
			new Touch { position = new Vector2(100, 300), deltaPosition = new Vector2(-10, 0), phase = TouchPhase.Moved },
			new Touch { position = new Vector2(300, 300), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Stationary } };
		EngineHost.Step();
		Assert.Equal(cam.maxDistance - 20 / 15f, cam.GetTargetDistance(), 3);

		GameObject desk = Levels.Make("Desk", null);
		desk.transform.position = new Vector3(30, 0, 0);
		// Pushing a view of the desk 30 units away; part way through the blend the camera is
		// between the two targets and aimed at neither.
		cam.PushTransition(new CSCameraFollow { target = desk, distance = 4 }, 1);
		EngineHost.Step(25);
		Assert.True(cam.transform.position.x > 12 && cam.transform.position.x < 28 && !looksAt(desk) && !looksAt(Peter.gameObject), "half way");
		EngineHost.Step(30);
		Assert.True(looksAt(desk));
		// Popping the transition returns to following Peter from the South view he still stands
		// in.
		cam.PopTransition(1);
		EngineHost.Step(55);
		Assert.True(looksAt(Peter.gameObject));
		Assert.True(cam.transform.position.z < -2, "seen from the south again");
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ASecondTapStopsPeterAtTheNextWaypointAndMoveToExEndsOnTheNearestConnection()
	{
		Levels.GameScene("Labyrinth");
		CSWaypointNavigator hall = Levels.Make("Hall", null).AddComponent<CSWaypointNavigator>();
		// A chain along x: A to B to C to D, two units apart; C's null link must be tolerated.
		CSWaypoint d = Waypoint(hall, "D", 6, 0), c = Waypoint(hall, "C", 4, 0, d, null), b = Waypoint(hall, "B", 2, 0, c), a = Waypoint(hall, "A", 0, 0, b);
		MoveToInteractEx floor = Levels.Make("Floor", null, typeof(BoxCollider)).AddComponent<MoveToInteractEx>();
		floor.navigators = new[] { hall };
		// Euler y 90 turns Peter's forward to +x, the direction of the walk.
		Peter.transform.rotation = Quaternion.Euler(0, 90, 0);
		EngineHost.Step(5);

		// With interrupts on, a tap made of a Began frame then an Ended frame during the walk must
		// stop Peter at the next waypoint, B, instead of D.
		Peter.EnableMoveToInterupt();
		Coroutine walk = Peter.MoveTo(d);
		EngineHost.Step(30);
		EngineHost.touches = new[] { new Touch { phase = TouchPhase.Began } };
		EngineHost.Step();
		EngineHost.touches = new[] { new Touch { phase = TouchPhase.Ended } };
		Run(walk);
		Peter.DisableMoveToInterupt();
		Assert.True(Flat(Peter.transform.position, b.transform.position) < 0.4f, "stopped at B");

		// Switching the floor to the Hall navigator must set the interact UI's culling sectors to
		// that one name.
		floor.SwitchToNavigator("Hall");
		Assert.Equal(new[] { "Hall" }, Scene.interactUI.cullingSectors);
		CSWaypoint second;
		Vector3 point;
		// The point (3, 0, 0.5) lies nearest the B-C link, so MoveToEx must leave Peter on that
		// link at (3, 0, 0), below the tapped point.
		CSWaypoint end = hall.FindClosestConnection(new Vector3(3, 0, 0.5f), out second, out point);
		Run(Peter.MoveToEx(end, point));
		Assert.True(Flat(Peter.transform.position, new Vector3(3, 0, 0)) < 0.4f, "on B-C where tapped");
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TappingTheLabyrinthFloorWalksPeterToTheNearestReachableWaypoint()
	{
		Levels.GameScene("Labyrinth");
		CSWaypointNavigator maze = Levels.Make("Maze", null).AddComponent<CSWaypointNavigator>();
		// A chain along z: A at 0, B at 2, C at 4, D at 6, each linked only to the next.
		CSWaypoint d = Waypoint(maze, "D", 0, 6), c = Waypoint(maze, "C", 0, 4, d), b = Waypoint(maze, "B", 0, 2, c), a = Waypoint(maze, "A", 0, 0, b);
		GameObject floor = Levels.Make("Floor", null, typeof(BoxCollider));
		// The box is 0.1 thick and centred at y -0.05, so its top face is at y 0, where the tapped
		// point lies.
		floor.GetComponent<BoxCollider>().size = new Vector3(20, 0.1f, 20);
		floor.transform.position = new Vector3(0, -0.05f, 0);
		Labyrinth.LabyrinthInteract labyrinth = floor.AddComponent<Labyrinth.LabyrinthInteract>();
		labyrinth.navigator = maze;
		labyrinth.marker = Levels.Make("Marker", null);
		labyrinth.marker.SetActive(false);
		EngineHost.Step(10);

		// The tap lands nearest D, about 0.54 away against about 1.86 for C, yet the marker must
		// go to C, two links on from A.
		EngineHost.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0.5f, 0, 5.8f));
		EngineHost.touches = new[] { new Touch { position = EngineHost.mousePosition, phase = TouchPhase.Ended } };
		EngineHost.Step();
		Assert.True(Peter.IsControlled() && labyrinth.marker.activeSelf, "walking, the marker shown");
		Assert.Equal(c.transform.position, labyrinth.marker.transform.position);
		// Steps until Peter gives up control, failing after 1000 frames; the marker must then be
		// hidden.
		for (int i = 0; Peter.IsControlled(); i++)
		{
			Assert.True(i < 1000, "still walking");
			EngineHost.Step();
		}
		Assert.False(labyrinth.marker.activeSelf);
		Assert.True(Flat(Peter.transform.position, c.transform.position) < 0.4f, "at C, the nearest of those two links away");
		Assert.Empty(EngineHost.errors);
	}
}

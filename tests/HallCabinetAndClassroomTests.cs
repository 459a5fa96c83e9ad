// The school's hall, the professor's cabinet and the classroom, in each of their versions, played through.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HallCabinetAndClassroomTests : Harness
{
	/// <summary>
	/// Re-read from the scene object on every use, so after a level change it is the new level's
	/// main character and not the one from the level before.
	/// </summary>
	static CSCharacterController Peter => Scene.mainCharacter;

	/// <summary>
	/// Each field is set by a builder below when its level is built. Loading a level again builds
	/// it again, so a field always points at the copy built most recently.
	/// </summary>
	HallRoomForward.ClassroomDoorInteract forwardClassroomDoor;
	HallRoomForward.FoxDoorInteract forwardFoxDoor;
	HallRoomForward.EmmaInteract emma;
	ClassRoomForward.DoorInteract forwardClassDoor;
	CabinetForward.ComputerInteract computer;
	CabinetForward.ElectricBallInteract ball;
	CabinetForward.DoorInteract forwardCabinetDoor;
	HallRoomAfterShooting.FoxDoorInteract shotFoxDoor;
	HallRoomAfterShooting.ProfessorFoxEvent wallWalk;
	CabinetAfterShooting.DoorInteract shotCabinetDoor;
	CabinetAfterShooting.ProfessorFoxInteract fox;

	public HallCabinetAndClassroomTests()
	{
		// Both spellings share one builder. The forward test loads "HallroomForward", but it
		// checks for "HallRoomForward" after coming back through the classroom door, and both must
		// get the same rig.
		scenes["HallRoomForward"] = scenes["HallroomForward"] = () =>
		{
			// The points (0,0), (2,0) and (2,2) become waypoints at (0,0,0), (2,0,0) and (2,0,2).
			// The classroom door at x=3 is approached from w[1] and passed through to w[2], while
			// the fox door at x=-1 uses w[0] and w[1].
			CSWaypoint[] w = Floor(0, 0, 2, 0, 2, 2);
			forwardClassroomDoor = Door<HallRoomForward.ClassroomDoorInteract>("ClassroomDoor", 3, 1);
			forwardClassroomDoor.location = w[1];
			forwardClassroomDoor.locationIn = w[2];
			forwardClassroomDoor.targetHandle = Handle(forwardClassroomDoor);
			forwardFoxDoor = Door<HallRoomForward.FoxDoorInteract>("FoxDoor", -1, 1);
			forwardFoxDoor.location = w[0];
			forwardFoxDoor.locationIn = w[1];
			forwardFoxDoor.targetHandle = Handle(forwardFoxDoor);
			emma = Prop<HallRoomForward.EmmaInteract>("Emma Fox", new Vector3(1, 1, 1));
			emma.location = w[0];
			// The stairs trigger stands at x=-3. The forward test puts Peter at (-3,0,0) to step
			// into it and expects School1stFloor.
			Prop<HallroomForward.FirstFloorTrigger>("Stairs", new Vector3(-3, 0.5f, 0)).collider.isTrigger = true;
		};
		scenes["ClassroomForward"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 0, 2);
			forwardClassDoor = Door<ClassRoomForward.DoorInteract>("Door", 1, 2);
			forwardClassDoor.inspectLocation = w[0];
			forwardClassDoor.moveThrough = w[1];
			forwardClassDoor.handlePivot = Handle(forwardClassDoor);
		};
		scenes["CabinetForward"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 2, 0);
			computer = Prop<CabinetForward.ComputerInteract>("Computer", new Vector3(0, 1, 1));
			computer.location = w[0];
			computer.keyboardPivot = Levels.Make("Keyboard", computer.transform);
			ball = Prop<CabinetForward.ElectricBallInteract>("ElectricBall", new Vector3(-1, 1, 0));
			ball.location = w[0];
			forwardCabinetDoor = Door<CabinetForward.DoorInteract>("Door", 3, 0);
			forwardCabinetDoor.location = w[1];
			forwardCabinetDoor.locationIn = w[0];
			forwardCabinetDoor.targetHandle = Handle(forwardCabinetDoor);
		};
		scenes["HallRoomAfterShooting"] = scenes["HallroomAfterShooting"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 2, 0, 2, 2);
			shotFoxDoor = Door<HallRoomAfterShooting.FoxDoorInteract>("FoxDoor", -1, 1);
			shotFoxDoor.location = w[0];
			shotFoxDoor.locationIn = w[1];
			shotFoxDoor.targetHandle = Handle(shotFoxDoor);
			// The professor made for the wall walk starts with his mesh hidden and the trolley
			// inactive. The after-shooting test expects the object to be active with its renderer
			// shown once he has been talked to in the cabinet.
			wallWalk = Levels.Make("Professor Fox", null, typeof(SkinnedMeshRenderer)).AddComponent<HallRoomAfterShooting.ProfessorFoxEvent>();
			wallWalk.renderer = wallWalk.GetComponent<SkinnedMeshRenderer>();
			wallWalk.renderer.enabled = false;
			wallWalk.trolley = Levels.Make("Trolley", null);
			wallWalk.trolley.SetActive(false);
			wallWalk.trolleyWaypoint = w[2];
			wallWalk.wallMoveDirection = Levels.Make("Wall", null).transform;
			wallWalk.wallMoveDirection.position = new Vector3(2, 0, 4);
		};
		scenes["CabinetAfterShooting"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 2, 0, 2, 2);
			shotCabinetDoor = Door<CabinetAfterShooting.DoorInteract>("Door", 3, 2);
			shotCabinetDoor.location = w[1];
			shotCabinetDoor.locationIn = w[2];
			shotCabinetDoor.targetHandle = Handle(shotCabinetDoor);
			// The fox is a person with the cabinet script added, linked to the cabinet's door and
			// given a chair transform at (-1,0.5,1.3) next to where he stands.
			fox = Levels.Person("Professor Fox").gameObject.AddComponent<CabinetAfterShooting.ProfessorFoxInteract>();
			fox.transform.position = new Vector3(-1, 0, 1);
			fox.location = w[0];
			fox.doorInteract = shotCabinetDoor;
			fox.sitPosition = Levels.Make("Chair", null).transform;
			fox.sitPosition.position = new Vector3(-1, 0.5f, 1.3f);
		};
	}

	/// <summary>
	/// Values are read in pairs as x and z, with y set to 0. An odd trailing value is dropped by
	/// the integer division: five values give two points. The tests index the result in point
	/// order, so w[1] is the second pair.
	/// </summary>
	static CSWaypoint[] Floor(params float[] xz)
	{
		Vector3[] points = new Vector3[xz.Length / 2];
		for (int i = 0; i < points.Length; i++)
			points[i] = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
		return Waypoints("Floor", points).GetComponentsInChildren<CSWaypoint>();
	}

	/// <summary>A door (or anything the scripts animate): a prop with its clips and a handle.</summary>
	static T Door<T>(string name, float x, float z) where T : Component
	{
		// Every door stands at height 1 above the given floor point.
		T door = Prop<T>(name, new Vector3(x, 1, z));
		Animation a = door.gameObject.AddComponent<Animation>();
		// The chained assignment gives both clip names the same entry on the new Animation.
		a.clips["DoorOpen2"] = a.clips["DoorClose2"] = 1;
		// Handle() finds this child by its name, half a unit behind the door in local z.
		Levels.Make("Handle", door.transform).transform.localPosition = new Vector3(0, 0, -0.5f);
		return door;
	}

	/// <summary>
	/// This only finds a child named "Handle", so it works on objects made by Door and not on plain
	/// props.
	/// </summary>
	static GameObject Handle(Component c) => c.transform.FindChild("Handle").gameObject;

	/// <summary>
	/// Horizontal distance only, with height ignored. For example, Peter at (2,0,0.3) against a
	/// waypoint at (2,0,0) gives 0.3, which is under the 0.5 the hall test accepts.
	/// </summary>
	static float Near(CSWaypoint w) => new Vector2(Peter.transform.position.x - w.transform.position.x, Peter.transform.position.z - w.transform.position.z).magnitude;

	/// <summary>Taps the object as the player does: first "Inspect" or an item from the bar when named, else the action
	/// from the menu when it shows one; then runs frames until Peter is free again (or another level has taken over).</summary>
	static void Act(CSInteractableObject o, string how = null)
	{
		// The bar's inspect button goes by this longer name.
		if (how == "Inspect")
			how = "(Interact)Inspect";
		// The name is looked up before the tap. Item buttons in the bar already exist at this
		// point, but action-menu buttons only show up after the interaction starts.
		GameObject fromBar = how == null ? null : EngineHost.Find(how);
		if (fromBar != null)
			Click(how, 1);
		// OnInteract is started from inside a frame's Update, then two frames run so the menu has
		// time to appear.
		During(() => o.StartCoroutine(o.OnInteract(Vector3.zero)), 2);
		// A name that was missing before the tap but exists now is a menu button shown by the
		// interaction, so it is clicked here. With no name given, the tap stands alone.
		if (how != null && fromBar == null && EngineHost.Find(how) != null)
			Click(how, 1);
		Settle();
	}

	static void Settle()
	{
		// The loop re-reads Peter on each pass, so after a level change it waits on the new
		// level's character. The 3000-frame cap fails the test with "still busy" instead of
		// letting it hang.
		for (int i = 0; Peter.IsControlled(); i++)
		{
			Assert.True(i < 3000, "still busy");
			EngineHost.Step();
		}
		EngineHost.Step(5);
	}

	static void Give(string item)
	{
		// The bar is refreshed so the item's button exists by name when Act looks for it.
		Scene.items.AddToInventory(item);
		Scene.itemsUI.UpdateItems();
	}

	[Fact]
	public void HallRoomPeterHidesInTheClassroomFromTheAssistantOnce()
	{
		// Filled by the builder. It is cleared there first, so building the hall again on a later
		// LoadNewScene does not add the props twice.
		var props = new List<(CSInteractableObject, string, CSWaypoint)>();
		HallRoom.ClassroomDoorInteract door = null;
		HallRoom.ToiletDoorInteract toilet = null;
		scenes["HallRoom"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 2, 0, 4, 0, 4, 2, 4, 4);
			Levels.Make("PeterFrogNEW", EngineHost.Find("Peter Frog").transform, typeof(SkinnedMeshRenderer));
			door = Door<HallRoom.ClassroomDoorInteract>("ClassroomDoor", 5, 3);
			door.handle = Handle(door);
			// w[3] at (4,0,2) is both where Peter inspects the door and the classroom-side
			// waypoint; w[4] at (4,0,4) is inside the classroom.
			door.inspectLocation = door.classroomWaypoint = w[3];
			door.inClassroomWaypoint = w[4];
			door.laboratoryWaypoint = w[0];
			door.assistant = Levels.Person("Assistant");
			// The assistant starts inactive at (4,0,4). Later the test expects the assistant's
			// last position in the hall to be near the origin, where laboratoryWaypoint w[0]
			// stands.
			door.assistant.transform.position = new Vector3(4, 0, 4);
			door.assistant.gameObject.SetActive(false);
			// The trigger sits at (4,0.5,0), over w[2], where the test later puts Peter to set the
			// hiding event off.
			HallRoom.MustHideTrigger hide = Prop<HallRoom.MustHideTrigger>("MustHide", new Vector3(4, 0.5f, 0));
			hide.collider.isTrigger = true;
			hide.classroomDoor = door;
			toilet = Door<HallRoom.ToiletDoorInteract>("ToiletDoor", -1, 1);
			toilet.location = w[0];
			toilet.locationIn = w[1];
			toilet.targetHandle = Handle(toilet);
			var computer = Prop<HallRoom.ComputerInteract>("Computer", new Vector3(2, 1, 1));
			var ball = Prop<HallRoom.ElectricBallInteract>("ElectricBall", new Vector3(2, 1, -1));
			var balls = Prop<HallRoom.GravityBallsInteract>("GravityBalls", new Vector3(0, 1, -1));
			var locked = Door<HallRoom.LockedDoorInteract>("LabDoor", 3, -1);
			var sofa = Prop<HallRoom.SofaInteract>("Sofa", new Vector3(0, 0.5f, 1));
			var window = Door<HallRoom.AluWindowInteract>("Window", 1, -1);
			var book = Prop<HallRoom.BookInteract>("Book", new Vector3(-1, 1, -1));
			computer.location = ball.location = locked.inspectLocation = window.location = w[1];
			balls.location = sofa.location = book.location = w[0];
			locked.handle = Handle(locked);
			window.targetHandle = Handle(window);
			book.gameObject.AddComponent<CabinetDoorInteract>();
			book.gameObject.AddComponent<BooksInteract>();
			props.Clear();
			// Each entry gives the object, the action to pick and the waypoint Peter must end up
			// within 0.5 of afterwards.
			props.AddRange(new (CSInteractableObject, string, CSWaypoint)[] { (computer, "Inspect", w[1]), (computer, "Use", w[1]), (ball, "Inspect", w[1]), (balls, "Inspect", w[0]),
				(locked, null, w[1]), (sofa, "Inspect", w[0]), (sofa, "Use", w[0]), (window, "Inspect", w[1]), (window, "Use", w[1]), (window, "Paperclip", w[1]), (book, "Inspect", w[0]), (toilet, "Inspect", w[0]) });
		};
		Load("HallRoom");
		// The paperclip is given so the window's "Paperclip" entry finds an item button to select.
		Give("Paperclip");
		foreach (var (o, how, w) in props)
		{
			Act(o, how);
			Assert.True(Near(w) < 0.5f, o.name + " " + how);
		}

		Peter.transform.position = new Vector3(4, 0, 0);
		Transform assistant = door.assistant.transform;
		Vector3 last = assistant.position;
		// The assistant's position is recorded before each frame, so when the level changes, last
		// holds where the assistant stood in the hall's final frame.
		for (int i = 0; Scene.sceneName == "HallRoom"; i++)
		{
			Assert.True(i < 3000, "still in the hall");
			last = assistant.position;
			EngineHost.Step();
		}
		Assert.True(last.magnitude < 0.5f, "the assistant walked by to the laboratory");
		EngineHost.Step(5);
		Assert.Equal("ClassRoom", Scene.sceneName);
		// The hiding event is stored as "Done" under the "Hallroom@" key.
		Assert.Equal("Done", Scene.state.Get("Hallroom@MustHideEvent"));

		// On a second visit the event does not run again: stepping into the trigger leaves Peter
		// free and the assistant inactive, and the door just leads to the classroom.
		Scene.LoadNewScene("HallRoom");
		EngineHost.Step(5);
		Peter.transform.position = new Vector3(4, 0, 0);
		EngineHost.Step(5);
		Assert.False(Peter.IsControlled());
		Assert.False(door.assistant.gameObject.activeSelf);
		// door is the instance rebuilt by this reload, since the builder assigns it again.
		Act(door, "Use");
		Assert.Equal("ClassRoom", Scene.sceneName);

		Scene.LoadNewScene("HallRoom");
		EngineHost.Step(5);
		Act(toilet, "Use");
		Assert.Equal("WCWomen", Scene.sceneName);
		Assert.Empty(EngineHost.errors);
	}

	static void Back(string level)
	{
		Scene.LoadNewScene(level);
		EngineHost.Step(5);
	}

	[Fact]
	public void ForwardPeterGoesFromTheHallToTheClassroomTheHackedCabinetAndUpstairs()
	{
		// The level is loaded by the lowercase spelling; both spellings are mapped to one builder.
		Load("HallroomForward");
		foreach (var (o, how) in new (CSInteractableObject, string)[] { (emma, "Inspect"), (emma, "TalkTo"), (forwardClassroomDoor, "Inspect"), (forwardFoxDoor, "Inspect") })
			Act(o, how);
		Act(forwardClassroomDoor, "Use");
		Assert.Equal("ClassroomForward", Scene.sceneName);
		Act(forwardClassDoor, "Inspect");
		Act(forwardClassDoor, "Use");
		// The forward classroom door leads back to the forward hall, which is rebuilt.
		// forwardFoxDoor is now that new hall's door.
		Assert.Equal("HallRoomForward", Scene.sceneName);
		Act(forwardFoxDoor, "Use");
		Assert.Equal("CabinetForward", Scene.sceneName);

		Give("ComputerAccessDevice");
		Give("Baterries");
		// The device is inserted last, after the door has been inspected, and the test then
		// expects it gone from both the inventory and the bar.
		foreach (var (o, how) in new (CSInteractableObject, string)[] { (computer, "Inspect"), (computer, "Use"), (ball, "Inspect"), (ball, "Use"), (ball, "Baterries"), (forwardCabinetDoor, "Inspect"), (computer, "ComputerAccessDevice") })
			Act(o, how);
		Assert.False(Scene.items.HasInInventory("ComputerAccessDevice"));
		Assert.Null(EngineHost.Find("ComputerAccessDevice"));
		// The hack is kept as the string "1" in the level's state.
		Assert.Equal("1", Scene.state.Get("CabinetForward@insertedHackDevice"));
		Act(forwardCabinetDoor, "Use");
		Assert.Equal("HallRoomForward", Scene.sceneName);

		// Putting Peter inside the stairs trigger at x=-3 is enough to change level; no tap is
		// needed.
		Peter.transform.position = new Vector3(-3, 0, 0);
		EngineHost.Step(5);
		Assert.Equal("School1stFloor", Scene.sceneName);
		// The hack flag is still set after two level changes.
		Assert.Equal("1", Scene.state.Get("CabinetForward@insertedHackDevice"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AfterTheShootingProfessorFoxLeadsPeterThroughTheHallWallToTheSecretLab()
	{
		Load("ClassroomForward");
		// With this key defined, the same classroom door leads to HallRoomAfterShooting instead of
		// HallRoomForward, as it does in the forward test.
		Scene.state.Define("PoliceStation@MorobirGetsShot");
		Act(forwardClassDoor, "Use");
		Assert.Equal("HallRoomAfterShooting", Scene.sceneName);
		// The wall-walk professor stays inactive on the first arrival in the hall.
		Assert.False(wallWalk.gameObject.activeSelf);
		Act(shotFoxDoor, "Inspect");
		Act(shotFoxDoor, "Use");
		Assert.Equal("CabinetAfterShooting", Scene.sceneName);

		Act(shotCabinetDoor, "Inspect");
		Act(fox, "Inspect");
		// Inspecting the professor leaves his Animator in the Sit state of the base layer.
		Assert.True(fox.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Sit"));
		Act(shotCabinetDoor, "Use");
		Assert.Equal("HallRoomAfterShooting", Scene.sceneName);
		Act(shotFoxDoor, "Use");

		// Talking to the professor takes Peter back to the hall, where the wall-walk object is now
		// active and shown. The Settle that follows waits until SecretLab has been loaded.
		Act(fox, "TalkTo");
		Assert.Equal("HallRoomAfterShooting", Scene.sceneName);
		Assert.True(wallWalk.gameObject.activeSelf && wallWalk.renderer.enabled);
		Settle();
		Assert.Equal("SecretLab", Scene.sceneName);
		// The "Cabinet@WallWalkSequence2" key is left undefined once the walk is over.
		Assert.False(Scene.state.IsDefined("Cabinet@WallWalkSequence2"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ClassRoomPeterEarsdropsThroughTheDoorWithAGlassAndTakesTheProjectorsBulb()
	{
		// Locals captured by the builder lambda; they are set when the level loads.
		ClassRoom.DoorInteract door = null;
		ClassRoom.GlassInteract glass = null;
		CSInteractableObject stand = null, board = null, screen = null, projector = null;
		scenes["ClassRoom"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 2, 0, 2, 2);
			door = Door<ClassRoom.DoorInteract>("Door", 3, 2);
			door.inspectLocation = w[1];
			door.moveThrough = w[2];
			door.handlePivot = Handle(door);
			glass = Prop<ClassRoom.GlassInteract>("Glass", new Vector3(0.3f, 0.9f, 0.6f));
			glass.inspectLocation = w[0];
			glass.earsdropLocation = w[2];
			glass.earsdropLookAt = door.gameObject;
			glass.anchor = Levels.Make("Rim", glass.transform);
			stand = Prop<ClassRoom.SpeechStandInteract>("SpeechStand", new Vector3(0, 1, 1));
			board = Prop<ClassRoom.WhiteboardInteract>("Whiteboard", new Vector3(0, 1.5f, 2));
			screen = Prop<Classroom.ProjectorBoardInteract>("ProjectorBoard", new Vector3(-1, 1.5f, 2));
			projector = Prop<Classroom.ProjectorInteract>("Projector", new Vector3(-1, 1, 0));
			((ClassRoom.SpeechStandInteract)stand).inspectLocation = ((ClassRoom.WhiteboardInteract)board).inspectLocation = w[0];
			((Classroom.ProjectorBoardInteract)screen).location = ((Classroom.ProjectorInteract)projector).location = w[0];
		};
		Load("ClassRoom");
		// The projector is used twice. After the whole run, the inventory holds only LightBulb and
		// its button is in the bar.
		foreach (var (o, how) in new (CSInteractableObject, string)[] { (stand, "Inspect"), (stand, "Use"), (board, "Inspect"), (screen, "Inspect"),
			(projector, "Inspect"), (projector, "Use"), (projector, "Use"), (glass, "Inspect"), (glass, "Use"), (door, "Inspect"), (door, "Use") })
			Act(o, how);
		Assert.Equal(new[] { "LightBulb" }, Scene.items.itemNames);
		Assert.NotNull(EngineHost.Find("LightBulb"));
		Assert.Equal("ClassRoom", Scene.sceneName);

		// The glass's place is remembered to check that it is put back after each use.
		Vector3 spot = glass.transform.position;
		// Merge mode then a plain tap on the door combines the glass with the door. This marks
		// ClassRoom@Earsdropped as "1" and returns the glass to its spot. The second round checks
		// that repeating it still returns the glass.
		Act(glass, "(Interact)Merge");
		Act(door);
		Assert.Equal("1", Scene.state.Get("ClassRoom@Earsdropped"));
		Assert.Equal(spot, glass.transform.position);
		Act(glass, "(Interact)Merge");
		Act(door);
		Assert.Equal(spot, glass.transform.position);
		Act(door, "Use");
		Assert.Equal("HallRoom", Scene.sceneName);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FlashbackHallDoorsLeadToTheLabAndToTheCabinetWherePetersPunkHairShows()
	{
		HallRoomFlashback.FoxDoorInteract foxDoor = null;
		HallRoomFlashback.LabDoorInteract labDoor = null;
		GameObject hair = null;
		var props = new List<(CSInteractableObject, string)>();
		scenes["HallRoomFlashback"] = () =>
		{
			CSWaypoint[] w = Floor(0, 0, 2, 0);
			foxDoor = Door<HallRoomFlashback.FoxDoorInteract>("FoxDoor", -1, 0);
			labDoor = Door<HallRoomFlashback.LabDoorInteract>("LabDoor", 3, 0);
			// The two doors share both waypoints crosswise, so each door's approach point is the
			// other door's far side.
			foxDoor.location = labDoor.locationIn = w[0];
			labDoor.location = foxDoor.locationIn = w[1];
			foxDoor.targetHandle = Handle(foxDoor);
			labDoor.targetHandle = Handle(labDoor);
		};
		scenes["Cabinet"] = () =>
		{
			// Only the first waypoint is used; every cabinet prop is approached from it.
			CSWaypoint w = Floor(0, 0, 2, 0)[0];
			var jack = Prop<Cabinet.JackInteract>("Jack", new Vector3(1, 1, 1));
			var picture = Prop<Cabinet.PictureInteract>("Picture", new Vector3(0, 2, 1));
			var sofa = Prop<Cabinet.SofaInteract>("Sofa", new Vector3(-1, 0.5f, 1));
			var thrash = Prop<Cabinet.ThrashInteract>("Thrash", new Vector3(1, 0.3f, -1));
			var window = Door<Cabinet.WindowInteract>("Window", -1, -1);
			jack.location = picture.location = sofa.location = thrash.location = window.location = w;
			window.handle = Handle(window);
			// The hair is an inactive child of Peter, linked to a PunkyHair component on a
			// separate object. With Cabinet@PunkHair defined before entering, the test expects it
			// active.
			hair = Levels.Make("PunkyHair", EngineHost.Find("Peter Frog").transform);
			hair.SetActive(false);
			Levels.Make("Hairdo", null).AddComponent<PunkyHair>().punkyHair = hair;
			props.Clear();
			props.AddRange(new (CSInteractableObject, string)[] { (jack, "Inspect"), (jack, "Use"), (jack, "Ink"), (jack, "Pencil"), (picture, "Inspect"),
				(sofa, "Inspect"), (sofa, "Use"), (thrash, "Inspect"), (thrash, "Use"), (window, "Inspect"), (window, "Use") });
		};
		Load("HallRoomFlashback");
		Act(labDoor, "Inspect");
		Act(foxDoor, "Inspect");
		Act(labDoor, "Use");
		Assert.Equal("LaboratorySceneFlashback", Scene.sceneName);
		// The flashback hall is reloaded, so foxDoor is reassigned to the new instance before it
		// is used.
		Back("HallRoomFlashback");
		Scene.state.Define("Cabinet@PunkHair");
		Act(foxDoor, "Use");
		Assert.Equal("Cabinet", Scene.sceneName);
		Assert.True(hair.activeSelf);

		Give("Ink");
		Give("Pencil");
		foreach (var (o, how) in props)
			Act(o, how);
		// Ink and Pencil are still held after being used on the jack.
		Assert.Equal(new[] { "Ink", "Pencil" }, Scene.items.itemNames);
		Assert.Empty(EngineHost.errors);
	}
}

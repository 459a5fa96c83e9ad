// Liam's house (GeekHome, GeekLivingRoom, GeekSecretRoom) and the police station, played through as the game joins them.
using System;
using UnityEngine;
using Xunit;

public class LiamsHouseAndPoliceStationTests : Harness
{
	/// <summary>
	/// These fields are reassigned by whichever level builder ran last, so the tests reach the
	/// current objects through them.
	/// </summary>
	GeekHome.GeekInteract geek;
	GeekHome.DoorInteract homeDoor;
	/// <summary>
	/// Each builder replaces props with that level's plain props for TapProps to go through.
	/// </summary>
	CSInteractableObject[] props;
	GeekLivingRoom.LaxativeInteract laxative;
	GeekLivingRoom.GeekMotherInteract mother;
	GeekLivingRoom.GeekDoorInteract geekDoor;
	GeekLivingRoom.MainDoorInteract livingRoomDoor;
	GeekSecretRoom.RingsAnimation rings;
	GeekSecretRoom.LightsaberInteract saber;
	GeekSecretRoom.LiamInteract liam;
	PoliceStation.PoliceWomanInteract woman;
	PoliceStation.MorobirInteract morobir;
	PoliceStation.MainDoorInteract policeDoor;

	/// <summary>
	/// A point on the floor, with y = 0.
	/// </summary>
	static Vector3 V(float x, float z) => new Vector3(x, 0, z);

	static CSWaypoint[] Floor(params Vector3[] points) => Waypoints("Floor", points).GetComponentsInChildren<CSWaypoint>();

	/// <summary>
	/// Creates the object through Levels.Make and then places it at a world position.
	/// </summary>
	static GameObject Make(string name, Vector3 at, Transform parent = null, params Type[] components)
	{
		GameObject go = Levels.Make(name, parent, components);
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// Creates a character at the given position and adds the interaction component to the same
	/// object, returning that component.
	/// </summary>
	static T Person<T>(string name, Vector3 at) where T : Component
	{
		CSCharacterController person = Levels.Person(name);
		person.transform.position = at;
		return person.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Registers a DoorOpen2 clip on the door.
	/// </summary>
	static Animation Opens(Component door)
	{
		Animation a = door.gameObject.AddComponent<Animation>();
		a.clips["DoorOpen2"] = 1;
		return a;
	}

	/// <summary>
	/// All four builders are registered in the constructor so that a test can cross from one level
	/// into another, for example through GeekHome's door into GeekLivingRoom.
	/// </summary>
	public LiamsHouseAndPoliceStationTests()
	{
		scenes["GeekHome"] = () =>
		{
			// Three waypoints along x. The props are used from w[0], the door from w[2], and Liam
			// from w[1].
			CSWaypoint[] w = Floor(V(0, 0), V(2, 0), V(4, 0));
			var sword = Prop<GeekHome.SwordInteract>("Sword", new Vector3(-0.5f, 1, 1));
			var bed = Prop<GeekHome.BedInteract>("Bed", new Vector3(0, 0.5f, 1.5f));
			var computer = Prop<GeekHome.ComputerInteract>("Computer", new Vector3(0.5f, 1, 1));
			sword.location = bed.location = computer.location = w[0];
			props = new CSInteractableObject[] { sword, bed, computer };
			homeDoor = Prop<GeekHome.DoorInteract>("Door", new Vector3(4, 1, 1));
			homeDoor.location = w[2];
			homeDoor.outLocation = w[1];
			homeDoor.handle = Make("Handle", new Vector3(3.8f, 1, 0.9f), homeDoor.transform);
			Opens(homeDoor);
			geek = Person<GeekHome.GeekInteract>("Liam", V(2, 1.5f));
			// Liam's spot and his second teleport share w[1], and the first teleport is w[2].
			geek.location = geek.geekRoomTeleport2 = w[1];
			geek.geekRoomTeleport = w[2];
			geek.screen = Make("Screen", new Vector3(2, 1, 3));
			geek.sitPosition = Make("Chair", new Vector3(2, 0.5f, 1.5f)).transform;
		};
		scenes["GeekLivingRoom"] = () =>
		{
			// w[0] serves the props, w[1] is where the mother is inspected, w[2] is her starting
			// spot, and w[3] is by the plug.
			CSWaypoint[] w = Floor(V(0, 0), V(2, 0), V(2, 1.5f), V(4, 1.5f));
			var bench = Prop<GeekLivingRoom.BenchInteract>("Bench", new Vector3(-0.5f, 0.5f, 1));
			var fridge = Prop<GeekLivingRoom.FridgeInteract>("Fridge", new Vector3(0, 1, 1.5f));
			var light = Prop<GeekLivingRoom.SwitchInteract>("Switch", new Vector3(0.5f, 1.2f, 1));
			var table = Prop<GeekLivingRoom.TableInteract>("Table", new Vector3(0.2f, 0.7f, 1));
			var vase = Prop<GeekLivingRoom.VaseOBJInteract>("Vase", new Vector3(-0.2f, 1, 1));
			laxative = Prop<GeekLivingRoom.LaxativeInteract>("Laxative", new Vector3(0.3f, 1, 0.8f));
			laxative.gameObject.AddComponent<MeshRenderer>();
			bench.location = fridge.location = light.location = table.location = vase.location = laxative.location = w[0];
			props = new CSInteractableObject[] { bench, fridge, light, table, vase };
			// The mother starts on w[2], which is also her originalPosition. The test checks that
			// she returns there.
			mother = Person<GeekLivingRoom.GeekMotherInteract>("GeekMother", w[2].transform.position);
			mother.inspectLocation = w[1];
			mother.unplugLocation = w[3];
			mother.originalPosition = w[2];
			mother.unplugSwitch = Make("Plug", new Vector3(4, 0.3f, 2.5f));
			mother.lookAtNormal = Make("Television", new Vector3(0, 1, 3));
			geekDoor = Prop<GeekLivingRoom.GeekDoorInteract>("GeekDoor", new Vector3(-1, 1, 0.5f));
			livingRoomDoor = Prop<GeekLivingRoom.MainDoorInteract>("MainDoor", new Vector3(2, 1, -1));
			// The two doors use the same waypoints crosswise: the geek door is inspected at w[0]
			// and leads through to w[1], and the main door the other way round.
			geekDoor.inspectLocation = livingRoomDoor.moveThrough = w[0];
			livingRoomDoor.inspectLocation = geekDoor.moveThrough = w[1];
			geekDoor.handlePivot = Make("Handle", new Vector3(-0.9f, 1, 0.5f), geekDoor.transform);
			livingRoomDoor.handlePivot = Make("Handle", new Vector3(2, 1, -0.9f), livingRoomDoor.transform);
			Opens(geekDoor);
			Opens(livingRoomDoor);
		};
		scenes["GeekSecretRoom"] = () =>
		{
			CSWaypoint[] w = Floor(V(0, 0), V(2, 0), V(2, 2), V(0, 2));
			var broom = Prop<GeekSecretRoom.BroomInteract>("Broom", new Vector3(-0.5f, 1, 1));
			var box = Prop<GeekSecretRoom.QuidditchInteract>("Quidditch", new Vector3(0, 0.5f, 1));
			var ring = Prop<GeekSecretRoom.RingInteract>("Ring", new Vector3(0.3f, 1, 1));
			var stone = Prop<GeekSecretRoom.RingStoneInteract>("RingStand", new Vector3(0.2f, 1, 1.2f));
			var sword = Prop<GeekSecretRoom.SwordInteract>("Sword", new Vector3(-0.3f, 1.5f, 1));
			var plazma = Prop<GeekSecretRoom.PlazmaInteract>("Plazma", new Vector3(0.5f, 1, 1.5f));
			plazma.speakerName = "Plazma";
			// The lightsaber is parented to SaberStand. After it is taken, the stand's object must
			// be inactive.
			saber = Prop<GeekSecretRoom.LightsaberInteract>("Lightsaber", new Vector3(-0.2f, 1, 0.8f), Levels.Make("SaberStand", null).transform);
			broom.location = box.location = ring.location = stone.location = sword.location = plazma.location = saber.location = w[0];
			props = new CSInteractableObject[] { broom, box, ring, stone, sword, plazma };
			liam = Person<GeekSecretRoom.LiamInteract>("Liam", V(3, 1));
			liam.location = w[1];
			liam.peterFrogStandDuringMeeting = w[2];
			liam.vaccineWaypoint = w[3];
			liam.lookAt = Make("MeetingPoint", new Vector3(1, 1, 3)).transform;
			liam.standAt = Make("LiamSpot", V(3, 1)).transform;
			liam.vaccine = Make("Vaccine", new Vector3(0, 1, 2.6f));
			liam.vaccine.SetActive(false);
			// The teleport holds the rings sound, a clip of length 2.
			rings = Make("Teleport", new Vector3(1, 0, 2), null, typeof(AudioSource)).AddComponent<GeekSecretRoom.RingsAnimation>();
			rings.ringsSound = new AudioClip { name = "Rings", length = 2 };
			rings.rings = new GameObject[3];
			// Three rings stacked 0.5 apart, all hidden at first.
			for (int i = 0; i < 3; i++)
				(rings.rings[i] = Make("Ring" + i, new Vector3(1, 0.5f * i, 2))).SetActive(false);
			// The light cone and the two holograms start hidden. The meeting test expects them to
			// show during the teleport and the cone to hide again afterwards.
			foreach (GameObject go in new[] { rings.lightCone = Make("LightCone", rings.transform.position), rings.person1 = Make("Hologram1", V(1, 2)), rings.person2 = Make("Hologram2", V(1.5f, 2)) })
				go.SetActive(false);
		};
		scenes["PoliceStation"] = () =>
		{
			CSWaypoint[] w = Floor(V(0, 0), V(2, 0), V(4, 0), V(6, 0));
			var board = Prop<PoliceStation.BoardInteract>("Board", new Vector3(-0.5f, 1, 1.5f));
			Make("Pivot", new Vector3(-0.5f, 1.5f, 1.5f), board.transform);
			var office = Prop<PoliceStation.DoorInteract>("OfficeDoor", new Vector3(0.5f, 1, 1.5f));
			office.handle = Make("Handle", new Vector3(0.4f, 1, 1.4f), office.transform);
			office.doorName = "Office";
			var tank = Prop<PoliceStation.WaterTankInteract>("WaterTank", new Vector3(0, 0.5f, 1.5f));
			board.location = office.location = tank.location = w[0];
			props = new CSInteractableObject[] { board, office, tank };
			policeDoor = Prop<PoliceStation.MainDoorInteract>("MainDoor", new Vector3(6, 1, -1));
			policeDoor.location = w[2];
			policeDoor.inLocation = w[3];
			policeDoor.leftDoor = Make("LeftDoor", new Vector3(5.5f, 1, -1), policeDoor.transform);
			policeDoor.rightDoor = Make("RightDoor", new Vector3(6.5f, 1, -1), policeDoor.transform);
			// Morobir stands at w[1], which is also where Peter hears the death sentence. He runs
			// away to w[3].
			morobir = Person<PoliceStation.MorobirInteract>("Morobir", V(0, 1.5f));
			morobir.location = morobir.mainCharacterDieSentenceLocation = w[1];
			morobir.runAwayLocation = w[3];
			morobir.rotateTowardBeforeDie = Make("Window", new Vector3(-3, 1.5f, 1.5f));
			morobir.mainCharacterRotateBeforeDie = morobir.rotateTowardBeforeDie;
			morobir.sniperRifle = new AudioClip { name = "SniperRifle", length = 1 };
			// An animation event halfway, at 0.5, into Die calls ShotFired.
			morobir.GetComponent<Animator>().events.Add(new AnimationEvent { clip = "Base Layer.Die", time = 0.5f, functionName = "ShotFired" });
			morobir.bloodStain = Make("BloodStain", V(0, 1.5f), null, typeof(MeshRenderer));
			// The special audio object starts hidden. After the shooting, its source must read
			// volume 0.4.
			morobir.specialAudio = Make("SpecialAudio", V(0, 0), null, typeof(AudioSource), typeof(PoliceStation.SpecialAudio));
			morobir.bloodStain.SetActive(false);
			morobir.specialAudio.SetActive(false);
			woman = Person<PoliceStation.PoliceWomanInteract>("PoliceWoman", V(2, 1.5f));
			// The woman stands at w[1], where Morobir is slapped, and slaps and exits by w[2],
			// then leaves through the main door to w[3].
			woman.location = woman.morobirSlapLocation = w[1];
			woman.slapLocation = woman.exitLocation = w[2];
			woman.exitLocation2 = w[3];
			woman.morobirStandLocation = w[0];
			woman.morobir = morobir.GetComponent<CSCharacterController>();
			woman.mainDoor = policeDoor;
			woman.lookAt = Make("Desk", new Vector3(2, 1, 3));
		};
	}

	/// <summary>Taps the object as the player does (with the inspect tool first, if asked) and runs frames, clicking the
	/// option that reads the answer once the talk offers it and calling watch after each, until Peter is free again or
	/// another level has started.</summary>
	static void Tap(CSInteractableObject o, bool inspect = false, Action watch = null, string answer = null)
	{
		// The inspect tool is clicked first when asked, so the same object can be inspected and
		// then used.
		if (inspect)
			Click("(Interact)Inspect", 1);
		// The level name is recorded so the loop also ends when the tap leads into another level,
		// where Peter may still be controlled.
		string level = Scene.sceneName;
		During(() => o.StartCoroutine(o.OnInteract(Vector3.zero)), 1);
		// Each frame, it clicks any active option whose label text equals answer and calls watch.
		// It fails after 3000 frames, then steps five more.
		for (int i = 0; Scene.mainCharacter.IsControlled() && Scene.sceneName == level; i++)
		{
			Assert.True(i < 3000, o.name + " still busy");
			EngineHost.Step();
			foreach (UIButton option in Scene.conversationUI.optionButtons)
				if (option.gameObject.activeSelf && option.transform.FindChild("Label").GetComponent<UILabel>().text == answer)
					EngineHost.Click(option.gameObject);
			if (watch != null)
				watch();
		}
		EngineHost.Step(5);
	}

	/// <summary>
	/// Inspects every plain prop. When an object offers more than Inspect alone, it is also tapped
	/// for its default action.
	/// </summary>
	void TapProps()
	{
		foreach (CSInteractableObject o in props)
		{
			Tap(o, true);
			if (o.GetAvailableActions() != CSInteractableActions.Inspect)
				Tap(o);
		}
	}

	/// <summary>
	/// Distance between two components on the floor plane, with height ignored.
	/// </summary>
	static float Flat(Component a, Component b) => new Vector2(a.transform.position.x - b.transform.position.x, a.transform.position.z - b.transform.position.z).magnitude;

	/// <summary>
	/// True when the character's Animator is in the named state of its base layer.
	/// </summary>
	static bool InState(Component person, string state) => person.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + state);

	[Fact]
	public void GeekHomeLiamHandsOverTheHackDeviceAndTheDoorLeadsToTheLivingRoom()
	{
		Load("GeekHome");
		TapProps();
		Tap(geek, true);
		Tap(homeDoor, true);
		// After eighty frames, Liam must be sitting at his computer.
		EngineHost.Step(80);
		Assert.True(InState(geek, "Sit"));

		// The answer leads Peter to Liam's location and gives the ComputerAccessDevice, and the
		// HackDeviceGiven state is set.
		Tap(geek, answer: "Can you get me into a computer?");
		Assert.True(Flat(Scene.mainCharacter, geek.location) < 0.4f);
		Assert.True(Scene.items.HasInInventory("ComputerAccessDevice"));
		Assert.True(Scene.state.IsDefined("GeekHome@HackDeviceGiven"));
		EngineHost.Step(100);
		Assert.True(InState(geek, "Sit"), "back at his computer");

		// The home door leads into GeekLivingRoom, with GeekHome recorded as the previous scene
		// and the device kept.
		Tap(homeDoor);
		Assert.Equal("GeekLivingRoom", Scene.sceneName);
		Assert.Equal("GeekHome", Scene.previousSceneName);
		Assert.True(Scene.items.HasInInventory("ComputerAccessDevice"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void GeekLivingRoomPeterTakesTheLaxativeAndTheMotherCutsThePower()
	{
		Load("GeekLivingRoom");
		TapProps();
		// The first tap inspects and the second takes the pill. The taken state is stored under a
		// GeekHome key.
		GeekLivingRoom.LaxativeInteract pill = laxative;
		Tap(pill, true);
		Tap(pill);
		Assert.False(pill.gameObject.activeSelf);
		Assert.True(Scene.items.HasInInventory("Laxative"));
		Assert.True(Scene.state.IsDefined("GeekHome@LaxativePicked"));

		Tap(mother, true);
		float nearPlug = 99;
		// Watch keeps the mother's nearest approach to the plug during the talk. After it, she
		// must be back on her starting waypoint.
		Tap(mother, watch: () => nearPlug = Mathf.Min(nearPlug, Flat(mother, mother.unplugLocation)));
		Assert.True(Scene.state.IsDefined("GeekLivingRoom@ShutElectricity"));
		Assert.True(nearPlug < 0.4f, "went to the plug");
		Assert.True(Flat(mother, mother.originalPosition) < 0.4f, "and came back");

		// The test goes out to GeekHome and back, and the laxative must still be taken when the
		// living room is built again.
		Tap(geekDoor, true);
		Tap(geekDoor);
		Assert.Equal("GeekHome", Scene.sceneName);
		Tap(homeDoor);
		Assert.Equal("GeekLivingRoom", Scene.sceneName);
		Assert.False(laxative.gameObject.activeSelf, "the laxative stays taken");
		Tap(livingRoomDoor, true);
		Tap(livingRoomDoor);
		Assert.Equal("Map", Scene.sceneName);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void GeekSecretRoomTheMeetingGivesTheFlashlightAndLiamSendsPeterBack()
	{
		Load("GeekHome");
		// The saved shooting state makes the talk with Liam offer "Morobir has been shot!", which
		// moves Peter to the secret room.
		Scene.state.Define("PoliceStation@MorobirGetsShot", "1"); // as a game saved after the shooting holds
		Tap(geek, answer: "Morobir has been shot!");
		Assert.Equal("GeekSecretRoom", Scene.sceneName);
		Assert.False(Scene.state.IsDefined("GeekHome@GoToGeekRoom"));
		Assert.True(Scene.state.IsDefined("GeekHome@DiscoverSecretRoom"));
		Assert.True(Scene.mainCharacter.IsControlled() && rings.audio.isPlaying, "the teleport rings take over");
		bool coneShown = false;
		// Up to 300 frames, while Peter is still controlled, recording whether the light cone ever
		// showed. The holograms must then be visible.
		for (int i = 0; i < 300 && Scene.mainCharacter.IsControlled(); i++, EngineHost.Step())
			coneShown |= rings.lightCone.activeSelf;
		Assert.True(coneShown && rings.person1.activeSelf && rings.person2.activeSelf);
		// Sixty more frames, after which every ring and the cone must be hidden.
		EngineHost.Step(60);
		Assert.True(Array.TrueForAll(rings.rings, r => !r.activeSelf) && !rings.lightCone.activeSelf);

		TapProps();
		Tap(saber, true);
		Tap(saber);
		Assert.True(Scene.items.HasInInventory("LightSaber"));
		Assert.False(saber.transform.parent.gameObject.activeSelf);

		// Watch notes whether the vaccine was ever shown during the meeting. It must be hidden
		// again at the end, with Peter on his meeting spot.
		bool vaccineShown = false;
		Tap(liam, true);
		Tap(liam, watch: () => vaccineShown |= liam.vaccine.activeSelf, answer: "Who are you meeting?");
		Assert.True(vaccineShown && !liam.vaccine.activeSelf);
		Assert.True(Scene.state.IsDefined("GeekSecretRoom@MeetingOver"));
		Assert.True(Flat(Scene.mainCharacter, liam.peterFrogStandDuringMeeting) < 0.4f);
		Assert.False(Scene.items.HasInInventory("Flashlight"));
		// The flashlight is given only after the meeting, by this answer.
		Tap(liam, answer: "I will need a light.");
		Assert.True(Scene.items.HasInInventory("Flashlight"));

		// Going back to GeekHome does not set an Exit state, and a second visit finds the
		// lightsaber still taken.
		Tap(liam, answer: "Take me back.");
		Assert.Equal("GeekHome", Scene.sceneName);
		Assert.False(Scene.state.IsDefined("GeekSecretRoom@Exit"));
		Tap(geek, answer: "Morobir has been shot!");
		Assert.Equal("GeekSecretRoom", Scene.sceneName);
		Assert.False(saber.transform.parent.gameObject.activeSelf, "the lightsaber stays taken");
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PoliceStationTheWomanLeavesMorobirIsShotAndLiamWantsToTalkFirst()
	{
		// Before the woman's talk, tapping Morobir must not get him shot.
		Load("PoliceStation");
		TapProps();
		Tap(woman, true);
		Tap(morobir, true);
		Tap(morobir);
		Assert.True(morobir.gameObject.activeSelf && !Scene.state.IsDefined("PoliceStation@MorobirGetsShot"), "not before the woman has involved him");
		// The left door's start position is recorded so the watch can measure how far it opened.
		Vector3 leftDoor = policeDoor.leftDoor.transform.position;

		// Watch records whether Peter was ever in Slapped, Morobir's nearest approach to the slap
		// spot, and the door's largest displacement, which must exceed 0.9.
		bool slapped = false;
		float morobirNear = 99, doorOpen = 0;
		Tap(woman, watch: () =>
		{
			slapped |= InState(Scene.mainCharacter, "Slapped");
			morobirNear = Mathf.Min(morobirNear, Flat(morobir, woman.morobirSlapLocation));
			doorOpen = Mathf.Max(doorOpen, Vector3.Distance(leftDoor, policeDoor.leftDoor.transform.position));
		});
		Assert.True(slapped && morobirNear < 0.4f && doorOpen > 0.9f);
		Assert.False(woman.gameObject.activeSelf);
		Assert.True(Vector3.Distance(leftDoor, policeDoor.leftDoor.transform.position) < 0.05f, "the door closed behind her");
		EngineHost.Step(150);
		Assert.True(Flat(morobir, woman.morobirStandLocation) < 0.4f);

		PoliceStation.MorobirInteract victim = morobir;
		// The audio sources are captured before the tap because the watch guards against victim
		// becoming null during the shooting.
		AudioSource ambient = Scene.ambiendSoundControl.audio, special = victim.specialAudio.GetComponent<AudioSource>();
		bool died = false, shot = false;
		float stain = 0;
		// Each frame, while the victim exists, this notes the Die state and the shot sound and
		// reads the blood stain's alpha. The alpha must end above 0.95.
		Tap(victim, watch: () => { if (victim != null) { died |= InState(victim, "Die"); shot |= victim.audio.isPlaying; stain = victim.bloodStain.renderer.material.color.a; } });
		// The ambient sound must have stopped, and the shooting ends in GeekHome.
		Assert.True(died && shot && stain > 0.95f && !ambient.isPlaying);
		Assert.Equal(0.4f, special.volume);
		Assert.Equal("GeekHome", Scene.sceneName);
		// Tapping the home door now keeps Peter in GeekHome.
		Tap(homeDoor);
		Assert.Equal("GeekHome", Scene.sceneName);

		// On a return to the station, Morobir and the woman are gone, the blood stain stays, and
		// the main door leads to Map.
		During(() => Scene.LoadNewScene("PoliceStation"));
		Assert.False(morobir.gameObject.activeSelf || woman.gameObject.activeSelf);
		Assert.True(morobir.bloodStain.activeSelf);
		Tap(policeDoor);
		Assert.Equal("Map", Scene.sceneName);
		Assert.Empty(EngineHost.errors);
	}
}

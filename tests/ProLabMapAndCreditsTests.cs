// ProLab, its reception, the map and the credits, with the scripts any scene may hold (speakers, the nervous sip,
// sliding doors, door sounds, outlines, the pixel-art camera).
using System;
using System.IO;
using ProLab;
using UnityEngine;
using Xunit;
using Reception = ProLabReception;

public class ProLabMapAndCreditsTests : Harness, IDisposable
{
	/// <summary>
	/// Everything written to the console while a test runs ends up here; Said searches it, so
	/// conversation checks work only because the constructor redirects the console first.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// The console writer in place before the test; it is put back on dispose so that later tests
	/// write to the real console again.
	/// </summary>
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// Set when the reception scene is built; its active flag marks the nervous sip, shown while
	/// Peter drinks and hidden again afterwards.
	/// </summary>
	GameObject bottle;

	/// <summary>
	/// The console is redirected before anything else so nothing logged while the scenes are built
	/// is lost, then the builders that Load calls by scene name are registered.
	/// </summary>
	public ProLabMapAndCreditsTests()
	{
		Console.SetOut(log);
		scenes["ProLab Reception"] = ReceptionLevel;
		scenes["ProLab"] = LabLevel;
		scenes["Map"] = MapLevel;
	}

	/// <summary>
	/// The console is restored before the inherited Dispose runs, so the redirect never outlives
	/// this test class.
	/// </summary>
	void IDisposable.Dispose()
	{
		Console.SetOut(console);
		Dispose();
	}

	/// <summary>
	/// Only a whole line matches, because the newline must follow the name at once: Said("Nervous")
	/// is not satisfied by the line for Nervous2.
	/// </summary>
	bool Said(string conversation) => log.ToString().Contains("Playing conversation: " + conversation + Environment.NewLine);

	static CSCharacterController Peter => Scene.mainCharacter;
	static T Get<T>(string name) => EngineHost.Find(name).GetComponent<T>();
	/// <summary>
	/// Finds the navigator's child named after the navigator plus the index, e.g. W(hall, 2)
	/// returns the CSWaypoint on the child Hall2.
	/// </summary>
	static CSWaypoint W(CSWaypointNavigator n, int i) => n.transform.FindChild(n.name + i).GetComponent<CSWaypoint>();
	/// <summary>
	/// Distance in the ground plane only: (1, 5, 0) and (0, 0, 0) are 1 apart, so things at
	/// different heights can still be compared.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;
	/// <summary>
	/// True when a's forward lies within 20 degrees of the direction to b; that direction's y is
	/// zeroed so a height difference does not widen the angle.
	/// </summary>
	static bool Faces(Component a, Component b) => Vector3.Angle(a.transform.forward, Vector3.Scale(b.transform.position - a.transform.position, new Vector3(1, 0, 1))) < 20;

	/// <summary>
	/// Checks before each step, so a condition that already holds costs no frame; the test fails
	/// once max frames have passed without it.
	/// </summary>
	static void Until(Func<bool> done, int max = 3000)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < max, "timed out");
			EngineHost.Step();
		}
	}

	/// <summary>Taps the object as the player does (after picking an item or mode from the items bar, then the menu's
	/// button if given; choose runs just after the tap) until Peter is free again; tells whether seen held meanwhile.</summary>
	static bool Do(CSInteractableObject o, string button = null, string item = null, Func<bool> seen = null, Action choose = null)
	{
		// The item or mode is clicked before the tap, so the tap is taken with that choice in
		// place.
		if (item != null)
			Click(item, 3);
		// choose runs in the same call, just after the tap's coroutine starts, so whatever it sets
		// is already there in the frames that follow.
		During(() => { o.StartCoroutine(o.OnInteract(Vector3.zero)); choose?.Invoke(); }, 3);
		if (button != null)
			Click(button, 3);
		bool was = false;
		// was latches: once seen holds on any frame it stays true, so a short event such as an
		// animation playing is caught even if it has ended before Peter is free.
		Until(() => { was = was || seen != null && seen(); return !Peter.IsControlled(); });
		// seen is not sampled in these two frames; they only let the scene run on past Peter's
		// release before the caller's checks.
		EngineHost.Step(2);
		return was;
	}

	/// <summary>
	/// Inspects through the items bar's inspect mode, then taps again, pressing button if one is
	/// given, and asserts that both prefix/Inspect and prefix/use were logged. The prefix is a
	/// conversation name, not always the object's: the Sofa's is SofaInteract.
	/// </summary>
	void InspectAndUse(CSInteractableObject o, string prefix, string button = null, string use = "Use")
	{
		Do(o, item: "(Interact)Inspect");
		Do(o, button);
		Assert.True(Said(prefix + "/Inspect") && Said(prefix + "/" + use), prefix);
	}

	/// <summary>
	/// Places the interactable at (x, 1, z) and sets its location field by reflection, so any type
	/// with a public field named location works; GetField returns null for a type without that
	/// field, and the SetValue call then throws.
	/// </summary>
	static T Thing<T>(string name, float x, float z, CSWaypoint location) where T : CSInteractableObject
	{
		T t = Prop<T>(name, new Vector3(x, 1, z));
		t.GetType().GetField("location").SetValue(t, location);
		return t;
	}

	/// <summary>
	/// Enters each name into the new Animation's clips table, so scripts that play those clips by
	/// name can find them.
	/// </summary>
	static Animation Clips(GameObject go, params string[] names)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (string n in names)
			a.clips[n] = 1;
		return a;
	}

	/// <summary>
	/// Builds a hall of three waypoints along x at -3, 0 and 3. The receptionist and the four props
	/// are reached from the middle waypoint, the lab door from the east end and the pair of main
	/// doors from the west end.
	/// </summary>
	void ReceptionLevel()
	{
		CSWaypointNavigator hall = Waypoints("Hall", new Vector3(-3, 0, 0), Vector3.zero, new Vector3(3, 0, 0));
		CSCharacterController receptionist = Levels.Person("Receptionist");
		receptionist.transform.position = new Vector3(0, 0, 2);
		receptionist.gameObject.AddComponent<Reception.ReceptionistInteract>().location = W(hall, 1);
		receptionist.gameObject.AddComponent<CSRegisterSpeaker>().name = "Receptionist";
		Levels.Make("Intro", null).AddComponent<Reception.IntroInteract>().receptionist = receptionist;
		// The bottle starts hidden; its appearing is what EnterReception waits for as the start of
		// the sip.
		bottle = Levels.Make("Bottle", null);
		bottle.SetActive(false);
		DrinkEvent drink = Prop<DrinkEvent>("Nervous", new Vector3(0, 1, -6));
		drink.bottle = bottle;
		// A trigger box, so the sip starts when Peter walks into it at (0, 1, -6) rather than on a
		// tap; the test moves him there to set it off again.
		drink.GetComponent<BoxCollider>().isTrigger = true;
		Thing<Reception.ChairInteract>("Chair", -1, 1, W(hall, 1));
		Thing<Reception.SofaInteract>("Sofa", 1, 1, W(hall, 1));
		Thing<Reception.ComputerInteract>("Computer", 1, 2, W(hall, 1));
		Thing<Reception.ModernArtSculptureInteract>("Sculpture", 1, -1, W(hall, 1));
		// The lab door's stand point and inside point are both the east waypoint; its DoorOpen2
		// clip is what the door test watches playing.
		Reception.DoorInteract door = Thing<Reception.DoorInteract>("Lab Door", 4, 0, W(hall, 2));
		door.inLocation = W(hall, 2);
		door.handle = Levels.Make("Handle", door.transform);
		Clips(door.gameObject, "DoorOpen2");
		Reception.MainDoorInteract left = Thing<Reception.MainDoorInteract>("Left Door", -4, -0.5f, W(hall, 0));
		Reception.MainDoorInteract right = Thing<Reception.MainDoorInteract>("Right Door", -4, 0.5f, W(hall, 0));
		// Both main doors get a pivot child, the same stand point and the same pair of references,
		// so tapping either door moves both; the map test inspects through the right door and
		// opens through the left.
		foreach (Reception.MainDoorInteract d in new[] { left, right })
		{
			Levels.Make("Pivot", d.transform);
			d.inLocation = W(hall, 0);
			d.leftDoor = left;
			d.rightDoor = right;
		}
	}

	/// <summary>
	/// Loads the reception and waits through its intro: the bottle appearing marks the first sip,
	/// by which time the intro question and Nervous must have played while Peter is still held; the
	/// bottle hiding again with Peter free marks the end.
	/// </summary>
	void EnterReception()
	{
		Load("ProLab Reception");
		Until(() => bottle.activeSelf);
		Assert.True(Said("Intro/WhatAreYouDoing") && Scene.state.IsDefined("ProlabReception@Intro") && Said("Nervous") && Peter.IsControlled());
		Until(() => !bottle.activeSelf && !Peter.IsControlled());
		Assert.True(Said("Nervous2"));
	}

	[Fact]
	public void ReceptionGreetsPeterWhoSipsNervouslyThenHeTriesEverythingAndGoesIntoTheLab()
	{
		EnterReception();
		CSCharacterController receptionist = Get<CSCharacterController>("Receptionist");
		Assert.Same(receptionist, Scene.GetSpeaker("Receptionist"));
		// The intro leaves the receptionist and Peter facing each other, within the 20 degrees
		// that Faces allows.
		Assert.True(Faces(Peter, receptionist) && Faces(receptionist, Peter));

		// Stepping straight back into the sip trigger does not start a second sip: three frames
		// later the bottle is still hidden and Peter is free.
		Peter.transform.position = new Vector3(0, 0, -6);
		EngineHost.Step(3);
		Assert.False(bottle.activeSelf || Peter.IsControlled());
		// After 1500 frames away from the trigger, entering it starts the sip again, so the sip
		// can repeat only after some time has passed.
		Peter.transform.position = Vector3.zero;
		EngineHost.Step(1500);
		Peter.transform.position = new Vector3(0, 0, -6);
		Until(() => bottle.activeSelf);
		Until(() => !bottle.activeSelf && !Peter.IsControlled());
		Peter.transform.position = Vector3.zero;

		// The items are added directly and the bar refreshed, so their buttons exist for Click.
		Scene.items.AddToInventory("ComputerAccessDevice");
		Scene.items.AddToInventory("Crowbar");
		Scene.itemsUI.UpdateItems();
		InspectAndUse(Get<Reception.ChairInteract>("Chair"), "Chair");
		InspectAndUse(Get<Reception.SofaInteract>("Sofa"), "SofaInteract");
		// The computer and the sculpture are given Use to press; the chair, the sofa and the
		// receptionist are tapped without a button.
		InspectAndUse(Get<Reception.ComputerInteract>("Computer"), "Computer", "Use");
		InspectAndUse(Get<Reception.ModernArtSculptureInteract>("Sculpture"), "ModernArtSculptureInteract", "Use");
		InspectAndUse(receptionist.GetComponent<Reception.ReceptionistInteract>(), "Receptionist", use: "Talk");
		// Each item used on its own target gives the item-specific conversations checked below.
		Do(Get<Reception.ComputerInteract>("Computer"), item: "ComputerAccessDevice");
		Do(Get<Reception.ModernArtSculptureInteract>("Sculpture"), item: "Crowbar");
		Assert.True(Said("Computer/UseWithCAD") && Said("ModernArtSculpture/UseWithCrowbar"));

		Reception.DoorInteract door = Get<Reception.DoorInteract>("Lab Door");
		Do(door, item: "(Interact)Inspect");
		// The door's animation must be seen playing while Peter stands within 0.5 of the door's
		// stand point, so he reaches it before the door opens.
		Assert.True(Do(door, seen: () => door.animation.isPlaying && Flat(Peter.transform.position, door.location.transform.position) < 0.5f));
		Assert.True(Said("Door/Inspect") && Scene.sceneName == "ProLab");
		Assert.Equal("ProLab Reception", Scene.previousSceneName);
		// The crowbar is kept both after its use on the sculpture and across the move into the
		// lab.
		Assert.True(Scene.items.HasInInventory("Crowbar"));
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>
	/// Lays out three navigators along x: outside at 0 to 4, the tube at 5.5 and 6.5, and inside at
	/// 8 to 12. One large floor lists all three and starts on Outside; the recognizers and the eye
	/// scanner move Peter between them and switch the floor's selected navigator.
	/// </summary>
	void LabLevel()
	{
		CSWaypointNavigator outside = Waypoints("Outside", Vector3.zero, new Vector3(2, 0, 0), new Vector3(4, 0, 0));
		CSWaypointNavigator tube = Waypoints("InTube", new Vector3(5.5f, 0, 0), new Vector3(6.5f, 0, 0));
		CSWaypointNavigator inside = Waypoints("Inside", new Vector3(8, 0, 0), new Vector3(10, 0, 0), new Vector3(12, 0, 0));
		// The 40 by 40 box, just below y 0, lets a tap anywhere in the level hit the floor; the
		// test later clicks a point on it.
		MoveToInteractEx floor = Prop<MoveToInteractEx>("Floor", new Vector3(5, -0.05f, 0));
		floor.GetComponent<BoxCollider>().size = new Vector3(40, 0.1f, 40);
		floor.navigators = new[] { outside, tube, inside };
		floor.selectedNavigatorName = "Outside";
		TubeComponentController rotating = Levels.Make("Tube", null, typeof(ParticleSystem)).AddComponent<TubeComponentController>();
		rotating.transform.position = new Vector3(6, 0, 0);
		rotating.particleSystem.duration = 1;

		WardrobeInteract wardrobe = Thing<WardrobeInteract>("Wardrobe", 0, -1.5f, W(outside, 0));
		wardrobe.animation = Clips(wardrobe.gameObject, "WardrobeOpen", "WardrobeClose");
		wardrobe.handle = Levels.Make("Handle", wardrobe.transform);
		AutoDoorInteract slide = Prop<AutoDoorInteract>("Slide Door", new Vector3(2, 1, 0));
		slide.GetComponent<BoxCollider>().isTrigger = true;
		slide.doorAnimation = Clips(slide.gameObject, "SlideDoorOpenLeft", "SlideDoorCloseLeft");
		// The outside recognizer moves Peter between the last outside waypoint and the tube's
		// first and turns the tube; the inside recognizer below mirrors it between the first
		// inside waypoint and the tube's second.
		IdRecognizerInteract recognizer = Thing<IdRecognizerInteract>("IdRecognizer", 4, -1.2f, W(outside, 2));
		recognizer.outsideWaypoint = W(outside, 2);
		recognizer.insideWaypoint = W(tube, 0);
		recognizer.rotatingElement = rotating;
		recognizer.moveToNavigator = floor;
		// The eye scanner holds both exits: from tube 0 back to outside 2, and from tube 1 on to
		// inside 0. The tube's particle system doubles as its steam, which the test watches
		// playing.
		EyeScannerInteract eye = Thing<EyeScannerInteract>("EyeScanner", 6, -1.2f, W(tube, 0));
		eye.exitOutsideLocation = W(tube, 0);
		eye.outsideLocation = W(outside, 2);
		eye.exitInsideLocation = W(tube, 1);
		eye.insideLocation = W(inside, 0);
		eye.moveToNavigator = floor;
		eye.tubeComponent = rotating;
		eye.steamSystem = rotating.particleSystem;
		IdRecognizerInsideInteract back = Thing<IdRecognizerInsideInteract>("IdRecognizerInside", 7, -1.2f, W(inside, 0));
		back.outsideWaypoint = W(inside, 0);
		back.insideWaypoint = W(tube, 1);
		back.rotatingElement = rotating;
		back.moveToNavigator = floor;
		// The scientist is talked to from inside 1; the test then expects him near inside 2,
		// facing Peter.
		FatGuyInteract fatGuy = Levels.Person("Scientist").gameObject.AddComponent<FatGuyInteract>();
		fatGuy.transform.position = new Vector3(10, 0, 2);
		fatGuy.location = W(inside, 1);
		fatGuy.experimentLocation = W(inside, 2);
		fatGuy.experimentLookAt = Levels.Make("Experiment", null);
		fatGuy.experimentLookAt.transform.position = new Vector3(12, 1, -1.5f);
		Thing<BioTableInteract>("BioTable", 9, 1.5f, W(inside, 1));
		Thing<CapsuleBioInteract>("CapsuleBio", 11, 1.5f, W(inside, 1));
		Thing<CentralPlatformInteract>("CentralPlatform", 12, 2.5f, W(inside, 1));
		Thing<CoolingTankInteract>("CoolingTank", 9, 2.5f, W(inside, 1));
		Thing<MicroscopeInteract>("Microscope", 11, 2.5f, W(inside, 1));
		ProLab.MainDoorInteract door = Thing<ProLab.MainDoorInteract>("Lab Door", -1.5f, 0, W(outside, 0));
		door.inLocation = W(outside, 0);
		door.handle = Levels.Make("Handle", door.transform);
		// The clip's event at time 0 calls OnDoorOpen on the door's object, where DoorSoundEvent
		// is added next; the test expects the door's audio to be playing while Peter leaves.
		Clips(door.gameObject, "DoorOpen2").events.Add(new AnimationEvent { clip = "DoorOpen2", time = 0, functionName = "OnDoorOpen" });
		door.gameObject.AddComponent<DoorSoundEvent>();
	}

	[Fact]
	public void InTheLabPeterForcesTheWardrobePassesTheTubeWatchesTheExperimentAndLeaves()
	{
		Load("ProLab");
		Scene.items.AddToInventory("Crowbar");
		Scene.itemsUI.UpdateItems();
		MoveToInteractEx floor = Get<MoveToInteractEx>("Floor");
		Transform tube = EngineHost.Find("Tube").transform;
		// Looks up an object's position by name, e.g. at("Outside2") is the position of W(outside,
		// 2).
		Func<string, Vector3> at = name => EngineHost.Find(name).transform.position;

		InspectAndUse(Get<WardrobeInteract>("Wardrobe"), "Wardrobe", "Use");
		// Forcing the wardrobe with the crowbar yields the IDCard, which must also appear as a
		// button on the items panel.
		Do(Get<WardrobeInteract>("Wardrobe"), item: "Crowbar");
		Assert.True(Scene.items.HasInInventory("IDCard") && Said("Wardrobe/UseWithCrowbarAfter"));
		Assert.NotNull(EngineHost.Find("ItemsPanel/IDCard"));

		IdRecognizerInteract recognizer = Get<IdRecognizerInteract>("IdRecognizer");
		Animation slide = Get<Animation>("Slide Door");
		// The slide door's animation must be seen playing during this first trip to the
		// recognizer.
		bool slid = Do(recognizer, item: "(Interact)Inspect", seen: () => slide.isPlaying);
		Do(recognizer, "Use");
		// The crowbar has no use here and gives the Unknown conversation; Peter stays at Outside2
		// on the Outside navigator.
		Do(recognizer, item: "Crowbar");
		Assert.True(slid && Said("IdRecognizer/Inspect") && Said("IdRecognizer/Use") && Said("Unknown"));
		Assert.True(floor.selectedNavigatorName == "Outside" && Flat(Peter.transform.position, at("Outside2")) < 0.5f);
		// With the card the tube turns more than 85 degrees at some point, Peter ends in the
		// tube's first waypoint and the tube is back at identity rotation afterwards.
		Assert.True(Do(recognizer, item: "IDCard", seen: () => Quaternion.Angle(tube.rotation, Quaternion.identity) > 85));
		Assert.True(Said("IdRecognizer/CombineWithCard") && Flat(Peter.transform.position, at("InTube0")) < 0.5f);
		Assert.Equal(Quaternion.identity, tube.rotation);
		Assert.Equal(new[] { "InTube" }, Scene.interactUI.cullingSectors);

		EyeScannerInteract eye = Get<EyeScannerInteract>("EyeScanner");
		// Builds the action that Do runs right after the tap, storing the chosen exit in state for
		// the scanner.
		Action choose(string way) => () => Scene.state.Set("Prolab@EyeScannerAction", way);
		Do(eye, item: "(Interact)Inspect");
		// Going inside plays the steam and, the first time only, the FirstSucessEnter conversation
		// together with its state flag.
		Assert.True(Do(eye, seen: () => eye.steamSystem.isPlaying, choose: choose("GoInside")));
		Assert.True(Said("EyeScanner/FirstSucessEnter") && Scene.state.IsDefined("Prolab@EyeScannerFirstEnter"));
		Assert.True(Flat(Peter.transform.position, at("Inside0")) < 0.5f && floor.selectedNavigatorName == "Inside");

		// The mouse is aimed at a floor point near Inside1, and a plain floor tap walks Peter
		// there, checked to within 0.4 in the ground plane.
		EngineHost.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(9.6f, 0, 0.3f));
		Do(floor);
		Assert.True(Flat(Peter.transform.position, new Vector3(9.6f, 0, 0)) < 0.4f);

		FatGuyInteract fatGuy = Get<FatGuyInteract>("Scientist");
		InspectAndUse(fatGuy, "Scientist", use: "Talk");
		Assert.True(Said("Scientist/ExperimentDone") && Scene.state.IsDefined("Prolab@VaccineExperimentDone"));
		Assert.True(Flat(fatGuy.transform.position, at("Inside2")) < 0.5f && Faces(fatGuy, Peter));

		InspectAndUse(Get<BioTableInteract>("BioTable"), "BioTable");
		InspectAndUse(Get<CapsuleBioInteract>("CapsuleBio"), "CapsuleBio");
		InspectAndUse(Get<CentralPlatformInteract>("CentralPlatform"), "CentralPlatform");
		InspectAndUse(Get<MicroscopeInteract>("Microscope"), "Microscope");
		InspectAndUse(Get<CoolingTankInteract>("CoolingTank"), "CoolingTank", "Use");
		// Merging takes two separate taps, the tank with the merge mode and then the capsule; the
		// first Do returns only once Peter is free again.
		Do(Get<CoolingTankInteract>("CoolingTank"), item: "(Interact)Merge");
		Do(Get<CapsuleBioInteract>("CapsuleBio"));
		Assert.True(Said("CoolingTank/CombineWithCapsule"));

		// The inside recognizer leaves Peter at InTube1, where the scanner's second exit starts.
		InspectAndUse(Get<IdRecognizerInsideInteract>("IdRecognizerInside"), "IdRecognizerInside");
		Assert.True(Said("EyeScanner/Inspect") && Flat(Peter.transform.position, at("InTube1")) < 0.5f);
		// GoOutside takes Peter from InTube1 all the way back to Outside2 and switches the floor
		// back to its Outside navigator.
		Do(eye, choose: choose("GoOutside"));
		Assert.True(Flat(Peter.transform.position, at("Outside2")) < 0.5f && floor.selectedNavigatorName == "Outside");

		ProLab.MainDoorInteract door = Get<ProLab.MainDoorInteract>("Lab Door");
		Do(door, item: "(Interact)Inspect");
		// The null test uses Unity's equality, which treats a destroyed component as null, so the
		// check leaves the door alone once ProLab is unloaded.
		Assert.True(Do(door, seen: () => door != null && door.audio.isPlaying));
		Assert.True(Said("MainDoor/Inspect") && Said("MainDoor/Use"));
		// The lab's main door leads back to the reception, and the IDCard is carried along.
		Assert.Equal("ProLab Reception", Scene.sceneName);
		Assert.True(Scene.items.HasInInventory("IDCard"));
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>
	/// Gives the destination a renderer and the outline-width script, so the test can read the
	/// outline values set on its material.
	/// </summary>
	static Map.MapObjectInteract MapObject(string name, float x, float z, CSWaypoint location, string sceneName)
	{
		Map.MapObjectInteract m = Thing<Map.MapObjectInteract>(name, x, z, location);
		m.sceneName = sceneName;
		m.gameObject.AddComponent<MeshRenderer>();
		m.gameObject.AddComponent<CSOutlineWidthBasedOnDistance>();
		return m;
	}

	/// <summary>
	/// ProLab becomes reachable once Map@ProLabKnown is defined, School is disabled once
	/// School@Done is, and Police needs Map@PoliceKnown and stands far off at (30, 30).
	/// </summary>
	void MapLevel()
	{
		CSWaypointNavigator roads = Waypoints("Roads", Vector3.zero, new Vector3(2, 0, 0));
		MapObject("To ProLab", 2, 1, W(roads, 1), "ProLab Reception").conditionForEnable = "Map@ProLabKnown";
		MapObject("To School", 0, 3, W(roads, 0), "School").conditionForDisable = "School@Done";
		MapObject("To Police", 30, 30, W(roads, 0), "PoliceStation").conditionForEnable = "Map@PoliceKnown";
		// The test checks that this material's _MainTex is the effect's own render texture.
		Camera.main.gameObject.AddComponent<CSPixelArtEffect>().material = new Material();
	}

	[Fact]
	public void TheMapOffersOnlyThePlacesPeterKnowsAndTakesHimThere()
	{
		EnterReception();
		// ProLab is made known and School marked done before leaving, so of the three places only
		// ProLab is enabled on the map.
		Scene.state.Define("Map@ProLabKnown");
		Scene.state.Define("School@Done");
		Reception.MainDoorInteract left = Get<Reception.MainDoorInteract>("Left Door"), right = left.rightDoor;
		Do(right, item: "(Interact)Inspect");
		Assert.True(Said("MainDoor/Inspect"));
		// While Peter leaves, the left door must gain and the right door lose more than 0.9 in x
		// at some point, so the pair slides apart.
		Vector3 l = left.transform.position, r = right.transform.position;
		Assert.True(Do(left, seen: () => left.transform.position.x > l.x + 0.9f && right.transform.position.x < r.x - 0.9f));
		Assert.Equal("Map", Scene.sceneName);
		EngineHost.Step(2);

		Func<string, Map.MapObjectInteract> place = name => Get<Map.MapObjectInteract>(name);
		Func<string, Material> material = name => place(name).renderer.material;
		Assert.True(place("To ProLab").collider.enabled);
		Assert.False(place("To School").collider.enabled || place("To Police").collider.enabled);
		// Police, disabled, gets a black outline colour and ProLab none; ProLab at (2, 1) also
		// gets more than twice the outline width of Police at (30, 30).
		Assert.Equal(Color.black, material("To Police").properties["_OutlineColor"]);
		Assert.False(material("To ProLab").properties.ContainsKey("_OutlineColor"));
		Assert.True((float)material("To ProLab").properties["_Outline"] > 2 * (float)material("To Police").properties["_Outline"]);
		CSPixelArtEffect effect = Camera.main.GetComponent<CSPixelArtEffect>();
		Assert.Same(effect.renderToTexture, effect.material.properties["_MainTex"]);

		Do(place("To ProLab"));
		Assert.Equal("ProLab Reception", Scene.sceneName);
		Assert.Equal("Map", Scene.previousSceneName);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void CreditsFadeTheMusicScrollAndReturnToTheMainMenuAtTheEndOrOnAKey()
	{
		Load("Map");
		// After 100 frames of credits the ambient sound control from the map must be gone and the
		// credits' own music must be playing.
		Load("Credits", 3);
		Transform panel = EngineHost.Find("Panel").transform;
		float y = panel.localPosition.y;
		EngineHost.Step(100);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(CSAmbientSoundControl)));
		// Checked to one decimal place: the panel rose 40 units in 100 frames, 0.4 per frame on
		// average.
		Assert.Equal(y + 40, panel.localPosition.y, 1);
		Assert.True(Get<AudioSource>("Credits").isPlaying);
		// After 4400 frames in all the credits are still up, and within 200 more the main menu's
		// New Game appears, so reaching the end of the scroll returns to the menu.
		EngineHost.Step(4300);
		Assert.NotNull(EngineHost.Find("Credits"));
		Until(() => EngineHost.Find("New Game") != null, 200);

		// A key pressed in the first frames does not end the credits; one pressed about 100 frames
		// later returns to the main menu.
		Load("Credits", 400);
		EngineHost.anyKey = true;
		EngineHost.Step(2);
		Assert.NotNull(EngineHost.Find("Credits"));
		EngineHost.Step(100);
		EngineHost.anyKey = true;
		EngineHost.Step(2);
		Assert.NotNull(EngineHost.Find("New Game"));
		Assert.Empty(EngineHost.errors);
	}
}

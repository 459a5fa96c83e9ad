// The school's first floor, the janitor's room, the women's WC and the backyard, each played through.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using SchoolFirstFloor;

public class FirstFloorWCAndBackyardTests : Harness
{
	static CSCharacterController Peter => Scene.mainCharacter;

	/// <summary>
	/// Waypoints are looked up by name; the names used here are the navigator's prefix plus an
	/// index, such as School0 to School4.
	/// </summary>
	static CSWaypoint W(string name) => EngineHost.Find(name).GetComponent<CSWaypoint>();

	/// <summary>
	/// Within half a unit of the waypoint counts as having arrived there.
	/// </summary>
	static bool Near(Component c, string waypoint) => Vector3.Distance(c.transform.position, W(waypoint).transform.position) < 0.5f;

	/// <summary>Props whose scripts take a location (and a handle, if they have one), in a row before the waypoint.</summary>
	static void Props(string at, params Type[] types)
	{
		for (int i = 0; i < types.Length; i++)
		{
			// Each prop object is named after its type's short name, so
			// SchoolFirstFloor.WindowInteract is found later as WindowInteract.
			Component o = Levels.Make(types[i].Name, null, typeof(BoxCollider)).AddComponent(types[i]);
			// Props line up along x starting two units left of the waypoint, one unit up and 1.5
			// forward: the six School1 props sit at x offsets -2 to 3.
			o.transform.position = W(at).transform.position + new Vector3(i - 2, 1, 1.5f);
			// Every type passed must have a public location field; otherwise GetField returns null
			// and SetValue throws.
			types[i].GetField("location").SetValue(o, W(at));
			// The null-conditional skips types without a handle field, and types that have one use
			// the prop's own object as the handle.
			types[i].GetField("handle")?.SetValue(o, o.gameObject);
		}
	}

	static GameObject Child(Component parent, string name, Vector3 offset, params Type[] components)
	{
		GameObject go = Levels.Make(name, parent.transform, components);
		// The offset is added to the parent's world position and is not a local offset.
		go.transform.position = parent.transform.position + offset;
		return go;
	}

	static T Door<T>(string name, Vector3 position) where T : Component
	{
		T door = Prop<T>(name, position);
		Animation animation = door.gameObject.AddComponent<Animation>();
		// Registers the open and close clips that the door scripts play, each with the value 0.5.
		animation.clips["DoorOpen2"] = animation.clips["DoorClose2"] = 0.5f;
		return door;
	}

	static T Zone<T>(string name, Vector3 position) where T : Component
	{
		T zone = Prop<T>(name, position);
		// A trigger collider lets Peter walk into the zone instead of being blocked by it.
		zone.GetComponent<BoxCollider>().isTrigger = true;
		return zone;
	}

	static CSInteractableObject O(string name) => EngineHost.Find(name).GetComponent<CSInteractableObject>();

	static void Give(params string[] items)
	{
		foreach (string item in items)
			Scene.items.AddToInventory(item);
		// UpdateItems rebuilds the item buttons, which Tap clicks by the item's name.
		Scene.itemsUI.UpdateItems();
	}

	/// <summary>Taps the object as the player does (its OnInteract) to do the action: an item or Inspect is chosen
	/// before, any other action from the menu if one opens; runs frames until Peter is free again; returns the log meanwhile.</summary>
	static string Tap(CSInteractableObject o, string action = null)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console output is captured because the interaction scripts' log lines, such as
		// Table/Inspect, are what the tests check.
		Console.SetOut(log);
		try
		{
			// An item or Inspect must be selected before the tap; any other action is picked from
			// the menu if the tap opens one.
			bool before = action == "Inspect" || Levels.itemNames.Contains(action);
			if (before)
				Click(action == "Inspect" ? "(Interact)Inspect" : action, 1);
			During(() => o.StartCoroutine(o.OnInteract(Vector3.zero)), 2);
			if (!before && Scene.interactUI.panel.gameObject.activeSelf)
				Click(action, 1);
			// Waits until Peter is no longer script-controlled, failing after 5000 frames so a
			// stuck interaction cannot hang the test; ten more frames follow.
			for (int i = 0; Peter.IsControlled(); i++)
			{
				Assert.True(i < 5000, "still busy");
				EngineHost.Step();
			}
			EngineHost.Step(10);
		}
		finally
		{
			// Restored in finally so a failed assert inside the try does not leave the console
			// redirected.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static void Walk(string waypoint, int frames = 300)
	{
		// MoveTo only sets the target, so the fixed frame count, 300 by default, has to cover the
		// whole walk.
		Peter.MoveTo(W(waypoint));
		EngineHost.Step(frames);
	}

	public FirstFloorWCAndBackyardTests()
	{
		// Each entry lays out the scene of its name, and the tests load these names and change to
		// them, relying on the objects built here.
		scenes["School1stFloor"] = () =>
		{
			// Five School waypoints run along x, with two Reception ones behind them at z=2. The
			// floor starts on the School navigator, and the reception door switches it.
			CSWaypointNavigator school = Waypoints("School", new Vector3(-1.5f, 0, 0), Vector3.zero, new Vector3(1.5f, 0, 0), new Vector3(3, 0, 0), new Vector3(4.5f, 0, 0));
			CSWaypointNavigator reception = Waypoints("Reception", new Vector3(3, 0, 2), new Vector3(1.5f, 0, 2));
			MoveToInteractEx floor = Prop<MoveToInteractEx>("Floor", new Vector3(0, -0.5f, 0));
			floor.navigators = new[] { school, reception };
			floor.selectedNavigatorName = "School";
			Props("School1", typeof(ClosedDoorInteract), typeof(FascikelInteract), typeof(SchoolFirstFloor.WindowInteract), typeof(TableInteract), typeof(KeyStandInteract), typeof(JanitorsDoorInteract));
			// The janitor's door gets its own open clip, with the value 1, and leads in to
			// School2.
			EngineHost.Find("JanitorsDoorInteract").AddComponent<Animation>().clips["DoorOpen2"] = 1;
			EngineHost.Find("JanitorsDoorInteract").GetComponent<JanitorsDoorInteract>().inLocation = W("School2");

			CSCharacterController mia = Levels.Person("Mia");
			mia.transform.position = new Vector3(1.5f, 0, 2.5f);
			// Mia is approached from School3, and the cook, across at z=-1.5, from School2.
			mia.gameObject.AddComponent<ReceptionistInteract>().location = W("School3");
			CSCharacterController cook = Levels.Person("Cook");
			cook.transform.position = new Vector3(1.5f, 0, -1.5f);
			CookInteract cookInteract = cook.gameObject.AddComponent<CookInteract>();
			cookInteract.location = W("School2");

			ReceptionistDoorInteract door = Door<ReceptionistDoorInteract>("ReceptionDoor", new Vector3(3, 1, 1));
			// The door's own object serves as both handles; outside is School3, inside is
			// Reception0, and floor lets the door swap navigators.
			door.handle = door.insideHandle = door.gameObject;
			door.location = W("School3");
			door.insideLocation = W("Reception0");
			door.navigatorInterface = floor;

			// The coffee belongs to the cook. Its Contents child starts hidden, and the test
			// expects it to show after Peter talks to the cook.
			CoffeeInteract coffee = cookInteract.coffee = Prop<CoffeeInteract>("Coffee", new Vector3(1.5f, 1, -0.7f));
			Child(coffee, "GrabAnchor", new Vector3(0, 0.1f, 0));
			coffee.contents = Child(coffee, "Contents", Vector3.zero);
			coffee.contents.SetActive(false);
			coffee.location = W("School2");
			coffee.coffeeTargetLocation = W("School3");
			// The put location is a Counter child 0.3 in front of the reception door.
			coffee.coffeePutLocation = Child(door, "Counter", new Vector3(0, 0, 0.3f));
			coffee.mia = mia;
			coffee.receptionDoorInteract = door;
			coffee.insideReceptionDoorLocation = W("Reception0");
			coffee.miaOutsideReceptionLocation = W("School3");
			coffee.womenWCLocation = W("School4");
			coffee.moveToInteractInterface = floor;

			MainDoorInteract main = Prop<MainDoorInteract>("MainDoor", new Vector3(0, 1, -2));
			// The left and right door leaves sit one unit to each side of the main door.
			main.leftDoor = Child(main, "Left", Vector3.left);
			main.rightDoor = Child(main, "Right", Vector3.right);
			main.location = W("School1");
			main.inLocation = W("School2");
			// The staircase ends at School0, the westmost point, next to the upstairs trigger at
			// x=-2.
			Prop<StaircaseInteract>("Staircase", new Vector3(-1.5f, 1, 1)).endLocation = W("School0");
			Zone<TriggerToHigherFloor>("Upstairs", new Vector3(-2, 0, 0));
		};
		scenes["JanitorsQuaters"] = () =>
		{
			// Room0 fronts the nine props, and Room1, 1.5 behind it, is the door's inside point.
			Waypoints("Room", Vector3.zero, new Vector3(0, 0, -1.5f));
			Props("Room0", typeof(JanitorsQuarters.BorMachinaInteract), typeof(JanitorsQuarters.HammerInteract), typeof(JanitorsQuarters.KeyToolInteract),
				typeof(JanitorsQuarters.NailBoxInteract), typeof(JanitorsQuarters.SawInteract), typeof(JanitorsQuarters.ScrewdriverInteract),
				typeof(JanitorsQuarters.WindowInteract), typeof(JanitorsQuarters.CrowbarInteract), typeof(JanitorsQuarters.DoorInteract));
			// The crowbar gets a Pivot child 0.2 above it.
			Child(EngineHost.Find("CrowbarInteract").transform, "Pivot", Vector3.up * 0.2f);
			EngineHost.Find("DoorInteract").AddComponent<Animation>();
			EngineHost.Find("DoorInteract").GetComponent<JanitorsQuarters.DoorInteract>().inLocation = W("Room1");
		};
		scenes["WCWomen"] = () =>
		{
			Waypoints("WC", Vector3.zero, new Vector3(1.5f, 0, 0));
			// The Intro object carries OnIntro and StartTalking; right after Load, the state
			// WomenWC@EnterWCTalk must be defined.
			Levels.Make("Intro", null, typeof(OnIntro), typeof(WCWomen.StartTalking));
			Props("WC0", typeof(WCWomen.BroomInteract), typeof(WCWomen.BucketInteract), typeof(WCWomen.ChemicalCanInteract),
				typeof(WCWomen.ToiletInteract), typeof(WCWomen.PipeInteract), typeof(WCWomen.WindowInteract));
			Child(O("BroomInteract"), "Pivot", Vector3.up * 0.5f);
			// The pipe's Water particle system is what the test expects Use to start and stop.
			EngineHost.Find("PipeInteract").GetComponent<WCWomen.PipeInteract>().water = Child(O("PipeInteract"), "Water", Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			WCWomen.WindowInteract window = EngineHost.Find("WindowInteract").GetComponent<WCWomen.WindowInteract>();
			// The window needs an AudioSource, a Glass child to hide and a Shards particle system
			// to play when it breaks.
			window.gameObject.AddComponent<AudioSource>();
			window.windowGlass = Child(window, "Glass", Vector3.zero);
			window.glassOnBreak = Child(window, "Shards", Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			WCWomen.DoorInteract door = Door<WCWomen.DoorInteract>("WCDoor", new Vector3(1.5f, 1, -1));
			// The door uses its own object as the handle and leads from WC0 to WC1.
			door.targetHandle = door.gameObject;
			door.location = W("WC0");
			door.locationIn = W("WC1");
		};
		scenes["School"] = () =>
		{
			Waypoints("Yard", Vector3.zero, new Vector3(0, 0, 1.5f), new Vector3(0, 0, 3));
			// Peter starts one unit up, so the climb down has height to cover.
			EngineHost.Find("Peter Frog").transform.position = Vector3.up;
			// The climb ends at Ground, a separate object.
			Levels.Make("Climb", null).AddComponent<School.StartClimbing>().endOfClimb = Levels.Make("Ground", null).transform;
			// The exit zone is half a unit past Yard2, the point Peter walks to, and its overlay
			// shows the closing text.
			School.TriggerExit exit = Zone<School.TriggerExit>("YardExit", new Vector3(0, 0, 3.5f));
			exit.farWaypoint = W("Yard2");
			exit.overlay = Levels.Make("Overlay", null).AddComponent<CSOverlayUI>();
			exit.overlay.label = Child(exit.overlay, "Label", Vector3.zero, typeof(UILabel)).GetComponent<UILabel>();
			exit.overlay.background = Child(exit.overlay, "Background", Vector3.zero, typeof(UITiledSprite)).GetComponent<UITiledSprite>();
		};
		scenes["SchoolBackyardForward"] = () =>
		{
			Waypoints("Yard", Vector3.zero, new Vector3(0, 0, 1.5f), new Vector3(0, 0, 3));
			Props("Yard0", typeof(SchoolBackyardForward.SupplyBoxesInteract));
			// The same yard layout, with only the supply boxes and an exit zone.
			Zone<SchoolBackyardForward.TriggerExit>("YardExit", new Vector3(0, 0, 3.5f)).farWaypoint = W("Yard2");
		};
	}

	[Fact]
	public void FirstFloorMiaDrinksTheLaxativeCoffeeTheReceptionOpensAndTheJanitorsKeyOpensHisRoom()
	{
		Load("School1stFloor");
		// Each of the three simple props logs an entry containing /Inspect or /Use for the
		// matching action.
		foreach (string name in new[] { "ClosedDoorInteract", "FascikelInteract", "WindowInteract" })
			foreach (string action in new[] { "Inspect", "Use" })
				Assert.Contains("/" + action, Tap(O(name), action));
		Assert.Contains("Table/Inspect", Tap(O("TableInteract"), "Inspect"));
		Assert.Contains("Receptionist/Talk", Tap(O("Mia"), "TalkTo"));
		// With Mia at her post, tapping the reception door with no action fails.
		Assert.Contains("ReceptionDoor/FailToUse", Tap(O("ReceptionDoor")));

		Tap(O("KeyStandInteract"), "Use");
		Assert.True(Scene.items.HasInInventory("JanitorKey"));
		Give("Laxative", "Vodka");
		// Mixing laxative into the empty cup fails. After Peter talks to the cook, the Contents
		// show and the mix is accepted, which uses up the laxative.
		Assert.Contains("MixWithLaxativeWhenEmptyFail", Tap(O("Coffee"), "Laxative"));
		Tap(O("Cook"), "TalkTo");
		Assert.True(EngineHost.Find("Contents").activeSelf);
		Tap(O("Coffee"), "Laxative");
		Assert.False(Scene.items.HasInInventory("Laxative"));
		// Held before the tap so her object can still be checked once she is hidden.
		GameObject mia = EngineHost.Find("Mia");
		// Using the doctored coffee sends Mia off: she is hidden, the Contents object is gone, the
		// MiaWentToToilet state is defined, and the cup's collider is off.
		Tap(O("Coffee"), "Use");
		Assert.False(mia.activeSelf);
		Assert.Null(EngineHost.Find("Contents")); // she drank it
		Assert.True(Scene.state.IsDefined("School1stFloor@MiaWentToToilet"));
		Assert.False(O("Coffee").collider.enabled);

		MoveToInteractEx floor = EngineHost.Find("Floor").GetComponent<MoveToInteractEx>();
		// The first tap moves Peter to Reception0 and switches the floor to the Reception
		// navigator; the second brings him back to School3 and the School navigator.
		Tap(O("ReceptionDoor"));
		Assert.True(Near(Peter, "Reception0"));
		Assert.Equal("Reception", floor.selectedNavigatorName);
		Tap(O("ReceptionDoor"));
		Assert.True(Near(Peter, "School3"));
		Assert.Equal("School", floor.selectedNavigatorName);

		// A wrong item gives the Unknown response, while the key opens the janitor's room and
		// stays in the inventory.
		Assert.Contains("Unknown", Tap(O("JanitorsDoorInteract"), "Vodka"));
		Tap(O("JanitorsDoorInteract"), "JanitorKey");
		Assert.Equal("JanitorsQuaters", Scene.sceneName);
		Assert.True(Scene.items.HasInInventory("JanitorKey"));
		// On failure, the logged errors are shown in the assert message.
		Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
	}

	[Fact]
	public void FirstFloorAfterMiaLeftKeepsHerAwayAndItsStairsAndMainDoorLeadOn()
	{
		Load("School1stFloor");
		// With the flag defined, reloading lays the floor out as after Mia left, so neither she
		// nor the coffee is found.
		Scene.state.DefineOrIncrement("School1stFloor@MiaWentToToilet"); // as an earlier visit did
		During(() => Scene.LoadNewScene("School1stFloor"));
		Assert.Null(EngineHost.Find("Mia"));
		Assert.Null(EngineHost.Find("Coffee"));
		// The staircase leads to HallroomForward, and after a reload the main door leads to Map.
		Tap(O("Staircase"));
		Assert.Equal("HallroomForward", Scene.sceneName);
		During(() => Scene.LoadNewScene("School1stFloor"));
		Tap(O("MainDoor"));
		Assert.Equal("Map", Scene.sceneName);
		Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
	}

	[Fact]
	public void JanitorsRoomGivesTheCrowbarOnceAndItsDoorLeadsBack()
	{
		Load("JanitorsQuaters");
		foreach (string name in new[] { "BorMachinaInteract", "HammerInteract", "KeyToolInteract", "NailBoxInteract", "SawInteract", "ScrewdriverInteract", "WindowInteract" })
			foreach (string action in new[] { "Inspect", "Use" })
				Assert.Contains("/" + action, Tap(O(name), action));
		// Using the crowbar moves it to the inventory and removes its object.
		Tap(O("CrowbarInteract"), "Use");
		Assert.True(Scene.items.HasInInventory("Crowbar"));
		Assert.Null(EngineHost.Find("CrowbarInteract"));
		Tap(O("DoorInteract"));
		Assert.Equal("School1stFloor", Scene.sceneName);
		// Reentering the room builds the other props again but not the taken crowbar.
		During(() => Scene.LoadNewScene("JanitorsQuaters"));
		Assert.NotNull(EngineHost.Find("HammerInteract"));
		Assert.Null(EngineHost.Find("CrowbarInteract"));
		Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
	}

	[Fact]
	public void WomensWCTalksOnEntryTheBroomBreaksTheWindowAndPeterClimbsOut()
	{
		Load("WCWomen");
		// The entry talk has run by the time Load returns.
		Assert.True(Scene.state.IsDefined("WomenWC@EnterWCTalk"));
		foreach (string name in new[] { "BroomInteract", "BucketInteract", "ChemicalCanInteract", "ToiletInteract" })
			foreach (string action in new[] { "Inspect", "Use" })
				Assert.Contains("/" + action, Tap(O(name), action));
		ParticleSystem water = EngineHost.Find("Water").GetComponent<ParticleSystem>();
		// Each Use toggles the pipe's water.
		Tap(O("PipeInteract"), "Use");
		Assert.True(water.isPlaying);
		Tap(O("PipeInteract"), "Use");
		Assert.False(water.isPlaying);

		GameObject glass = EngineHost.Find("Glass");
		// The window can't be opened by hand, and merging the bucket with it fails and leaves the
		// glass whole.
		Assert.Contains("Window/UseCantOpen", Tap(O("WindowInteract"), "Use"));
		Click("(Interact)Merge", 1);
		Tap(O("BucketInteract"));
		Assert.Contains("Window/BucketCombineFail", Tap(O("WindowInteract")));
		Assert.True(glass.activeSelf);
		Vector3 broom = O("BroomInteract").transform.position;
		// Merging the broom with the window breaks it: the glass hides, the shards play and the
		// broom ends where it was.
		Click("(Interact)Merge", 1);
		Tap(O("BroomInteract"));
		Tap(O("WindowInteract"));
		Assert.False(glass.activeSelf);
		Assert.True(EngineHost.Find("Shards").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(broom, O("BroomInteract").transform.position);

		// The door leads to HallRoom. On return the broken glass is gone, and the window now
		// offers a climb that leads to School.
		Tap(O("WCDoor"), "Use");
		Assert.Equal("HallRoom", Scene.sceneName);
		During(() => Scene.LoadNewScene("WCWomen"));
		Assert.Null(EngineHost.Find("Glass"));
		Assert.Contains("Window/GoClimb", Tap(O("WindowInteract")));
		Assert.Equal("School", Scene.sceneName);
		Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
	}

	[Fact]
	public void BackyardPeterClimbsDownTheWallThenEscapesToTheMap()
	{
		// Partway into the climb, Peter is still script-controlled, below his start height of 1,
		// and in the Climbing animation.
		Load("School", 30);
		Assert.True(Peter.IsControlled() && Peter.transform.position.y < 0.9f);
		Assert.True(Peter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Climbing"));
		// After 100 more frames he is free, his collider is solid, gravity is on and he is on the
		// ground.
		EngineHost.Step(100);
		Assert.False(Peter.IsControlled() || Peter.GetComponent<CapsuleCollider>().isTrigger);
		Assert.True(Peter.GetComponent<Rigidbody>().useGravity && Peter.transform.position.y < 0.05f);
		// Reaching Yard2 crosses the exit zone: the escape is recorded, the overlay shows its
		// text, and 200 frames later the map loads with the flag kept.
		Walk("Yard2", 200);
		Assert.True(Scene.state.IsDefined("School@EscapedFromSchool"));
		Assert.Equal("After a good night's sleep ...", EngineHost.Find("Overlay/Label").GetComponent<UILabel>().text);
		EngineHost.Step(200);
		Assert.Equal("Map", Scene.sceneName);
		Assert.True(Scene.state.IsDefined("School@EscapedFromSchool"));
		Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
	}

	[Fact]
	public void BackyardForwardTheCrowbarOpensTheSupplyBoxesForTheVaccine()
	{
		Load("SchoolBackyardForward");
		// Vodka is given to check the Unknown response to a wrong item.
		Give("Crowbar", "Vodka");
		CSInteractableObject boxes = O("SupplyBoxesInteract");
		Assert.Contains("SupplyBox/Inspect", Tap(boxes, "Inspect"));
		Assert.Contains("SupplyBox/Use", Tap(boxes, "Use"));
		Assert.Contains("Unknown", Tap(boxes, "Vodka"));
		Assert.False(Scene.items.HasInInventory("Vaccine"));
		// The crowbar opens the boxes for the vaccine and is kept, and walking to Yard2 then
		// leaves for the map.
		Tap(boxes, "Crowbar");
		Assert.True(Scene.items.HasInInventory("Vaccine") && Scene.items.HasInInventory("Crowbar"));
		Walk("Yard2");
		Assert.Equal("Map", Scene.sceneName);
		Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
	}
}

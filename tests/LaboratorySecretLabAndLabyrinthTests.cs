// The laboratory, its flashback, the secret lab, the labyrinth and the water supply centre, played through.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Lab = LaboratoryRoom;

public class LaboratorySecretLabAndLabyrinthTests : Harness
{
	/// <summary>
	/// Peter is the scene's main character; Settle polls his IsControlled to tell when an
	/// interaction has handed him back to the player.
	/// </summary>
	static CSCharacterController Peter => Scene.mainCharacter;

	/// <summary>
	/// Finds an object by name and returns the requested component, for props that the scene
	/// builder does not keep in a captured local.
	/// </summary>
	static T Get<T>(string name) => EngineHost.Find(name).GetComponent<T>();

	/// <summary>Waypoints "Floor0".. at x = each value along the floor (z = 0), each linked to the next.</summary>
	static CSWaypoint[] Floor(params float[] xs) =>
		Waypoints("Floor", xs.Select(x => new Vector3(x, 0, 0)).ToArray()).GetComponentsInChildren<CSWaypoint>();

	/// <summary>A prop in front of the floor at x, at hand height.</summary>
	static T At<T>(string name, float x) where T : Component => Prop<T>(name, new Vector3(x, 0.9f, 0.6f));

	/// <summary>
	/// Creates a child at the parent's local origin, so it sits exactly on the parent. Pass active
	/// false for pieces the game is expected to switch on later, such as the flame or the
	/// handkerchief.
	/// </summary>
	static GameObject Child(string name, Component parent, bool active = true)
	{
		GameObject go = Levels.Make(name, parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.SetActive(active);
		return go;
	}

	/// <summary>Runs frames until Peter is free again.</summary>
	static void Settle(int max = 5000)
	{
		// The first step runs before the check because an interaction that was only just started
		// may not have taken control of Peter yet. Without it, the loop could end at once.
		EngineHost.Step();
		// The loop then steps until control is released and fails once i reaches max. With the
		// default of 5000, a Peter who is never freed fails on the 5000th check.
		for (int i = 0; Peter.IsControlled(); i++)
		{
			Assert.True(i < max, "Peter still busy");
			EngineHost.Step();
		}
	}

	/// <summary>
	/// Starts the object's OnInteract coroutine on the interact UI, as a tap does, but does not
	/// wait for it to finish. Tests use it where they must watch the middle of an interaction.
	/// </summary>
	static void Begin(CSInteractableObject o) => During(() => Scene.interactUI.StartCoroutine(o.OnInteract(Vector3.zero)), 2);

	/// <summary>Taps the object as the interact UI does (OnInteract), clicks the action in its menu if one is named, waits till Peter is free.</summary>
	static void Tap(CSInteractableObject o, string action = null)
	{
		// If an action is named, it is clicked in the menu that the tap opened, before the loop
		// waits for Peter to be free.
		Begin(o);
		if (action != null)
			Click(action, 1);
		Settle();
	}

	/// <summary>Runs frames until the game has entered the level and its scene transition is done.</summary>
	static void Enter(string level)
	{
		// Stops only when the tagged Scene object has the wanted name and reports that its
		// transition is done. The name check keeps the loop from stopping on the previous level's
		// scene object. Fails after 2000 frames.
		for (int i = 0; ; i++)
		{
			GameObject go = GameObject.FindGameObjectWithTag("Scene");
			if (go != null && go.GetComponent<CSScene>().sceneName == level && go.GetComponent<CSScene>().IsSceneTransitionDone())
				break;
			Assert.True(i < 2000, "not in " + level);
			EngineHost.Step();
		}
		// A few extra frames pass after the transition before the test goes on in the new level.
		EngineHost.Step(5);
	}

	/// <summary>
	/// Selects the merge tool, then taps the two objects in order. Each tap waits until Peter is
	/// free before the next one starts.
	/// </summary>
	static void Combine(CSInteractableObject first, CSInteractableObject second)
	{
		Click("(Interact)Merge");
		Tap(first);
		Tap(second);
	}

	/// <summary>
	/// Distance on the floor plane only, with y ignored, so height differences between a character
	/// and a floor waypoint do not count. For example, (1,2,0) and (1,0,0.3) give 0.3.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

	[Fact]
	public void LaboratoryPeterWakesCleansTheWaterDrinksItHidesFromTheAssistantAndLeaves()
	{
		// These are filled in by the scene builder so the test body can reach the built objects
		// after Load.
		Lab.MeasuringCupInteract cupA = null, cupB = null;
		Lab.DoorInteract door = null;
		Light lamp = null;
		Lab.PapersInteract papers = null;
		CSCharacterController asistant = null;
		// The builder registered for LaboratoryScene lays out the room that the test then plays
		// through.
		scenes["LaboratoryScene"] = () =>
		{
			// Five floor waypoints at x = 0, 1.5, 3, 4.5 and 6. w[0] serves the window, switch,
			// papers and drawer, w[1] the pipe and cups, w[2] the burner and tank, w[3] the door,
			// and w[4] lies beyond the door.
			CSWaypoint[] w = Floor(0, 1.5f, 3, 4.5f, 6);
			// Peter starts lying down. The Settle after Load waits for this, and the test then
			// checks for the Handkerchief and the CharacterLyingDone state.
			Scene.mainCharacter.gameObject.AddComponent<Lab.CharacterStartLying>();
			Lab.AluWindowInteract window = At<Lab.AluWindowInteract>("Window", -0.5f);
			window.location = w[0];
			window.targetHandle = Child("Handle", window);
			lamp = Levels.Make("Lamp", null, typeof(Light)).GetComponent<Light>();
			Lab.LightSwitchInteract lights = At<Lab.LightSwitchInteract>("LightSwitch", -0.8f);
			lights.inspectLocation = w[0];
			lights.lights = new[] { lamp };
			papers = At<Lab.PapersInteract>("Papers", 0.3f);
			papers.inspectLocation = w[0];
			Lab.PipeInteract pipe = At<Lab.PipeInteract>("Pipe", 1.5f);
			pipe.inspectLocation = w[1];
			pipe.water = Child("Water", pipe).AddComponent<ParticleSystem>();
			pipe.water.loop = true;
			Lab.BunsenBurnerInteract burner = At<Lab.BunsenBurnerInteract>("BunsenBurner", 3.3f);
			burner.inspectLocation = w[2];
			burner.flame = Child("Flame", burner, false);
			Lab.TankInteract tank = At<Lab.TankInteract>("Tank", 2.7f);
			tank.inspectLocation = w[2];
			tank.gas = Child("Gas", tank).AddComponent<ParticleSystem>();
			tank.gasType = "N2";
			door = At<Lab.DoorInteract>("Door", 4.5f);
			door.gameObject.AddComponent<Animation>().clips["DoorOpen"] = 1;
			door.animation.clips["DoorClose"] = 1;
			// Inspecting and stepping aside share w[3], and going through the door leads to w[4].
			door.inspectLocation = door.stepAsideLocation = w[3];
			door.moveThrough = w[4];
			door.handlePivot = Child("DoorHandle", door);
			asistant = Levels.Person("Asistant");
			asistant.transform.position = new Vector3(4.5f, 0, 0);
			// The assistant starts hidden at the door. After the cup is used, it is expected
			// inactive within 0.4 of x = 6, which is w[4], its asistantEndLocation.
			asistant.gameObject.SetActive(false);
			cupA = At<Lab.MeasuringCupInteract>("CupA", 0.9f);
			cupB = At<Lab.MeasuringCupInteract>("CupB", 1.1f);
			// The pairs (A,B) and (B,A) give each cup the other as otherCup. Both cups start
			// inactive until the drawer's enableOnOpen shows them.
			foreach (var (cup, other) in new[] { (cupA, cupB), (cupB, cupA) })
			{
				cup.gameObject.SetActive(false);
				cup.inspectLocation = w[1];
				cup.otherCup = other;
				cup.waterInCup = Child("WaterIn" + cup.name, cup);
				cup.handkerchief = Child("Handkerchief" + cup.name, cup, false);
				cup.holdPivot = Child("Hold" + cup.name, cup);
				// Every Child call makes a new object, so each cup gets its own pipe-water and
				// burner-top markers under the pipe and the burner.
				cup.pipeWaterLocation = Child("PipeWater", pipe);
				cup.bunsenPlaceLocation = Child("BurnerTop", burner);
				cup.pourLocation = w[2];
				cup.doorInteract = door;
				cup.asistant = asistant;
				cup.hideLocation = w[0];
				cup.asistantLookLocation = w[2];
				cup.asistantEndLocation = w[4];
				cup.cameraControl = Camera.main.GetComponent<CSCameraController>();
				cup.clickAudio = Child("Click", cup).AddComponent<AudioSource>();
			}
			Lab.LabDrawerInteract drawer = At<Lab.LabDrawerInteract>("Drawer", 0);
			drawer.inspectLocation = w[0];
			drawer.inspectLookAt = drawer.gameObject;
			// Opening the drawer must activate both cups and the burner. The test checks this
			// after using the paperclip on it.
			drawer.enableOnOpen = new[] { cupA.gameObject, cupB.gameObject, burner.gameObject };
		};
		// Load builds the room, and Settle waits out the lying start before the assertions.
		Load("LaboratoryScene");
		Settle();
		Assert.True(Scene.items.HasInInventory("Handkerchief"));
		Assert.True(Scene.state.IsDefined("LaboratoryScene@CharacterLyingDone"));

		// The window is used, then the light switch turns the lamp off, and the door is tapped.
		// That tap must leave no door animation playing.
		Tap(Get<Lab.AluWindowInteract>("Window"), "Use");
		Tap(Get<Lab.LightSwitchInteract>("LightSwitch"));
		Assert.False(lamp.enabled);
		Tap(door);
		Assert.False(door.animation.isPlaying);
		Tap(papers);
		Assert.False(papers.gameObject.activeSelf);
		// The inventory order shows Handkerchief from the start, then Papers and Paperclip added
		// by taking the papers.
		Assert.Equal(new[] { "Handkerchief", "Papers", "Paperclip" }, Scene.items.itemNames);

		// The drawer's closed position is recorded so the test can check that it ends within 0.05
		// of where it started, on the floor plane.
		Vector3 shut = EngineHost.Find("Drawer").transform.position;
		// Selecting the Paperclip item before the tap applies it to the drawer.
		Click("Paperclip");
		Tap(Get<Lab.LabDrawerInteract>("Drawer"));
		Assert.True(cupA.gameObject.activeSelf && cupB.gameObject.activeSelf && EngineHost.Find("BunsenBurner").activeSelf);
		Assert.True(Flat(shut, EngineHost.Find("Drawer").transform.position) < 0.05f);

		// Using the Handkerchief on cupB moves it from the inventory onto the cup, where its child
		// object becomes visible.
		Click("Handkerchief");
		Tap(cupB);
		Assert.True(cupB.handkerchief.activeSelf);
		Assert.False(Scene.items.HasInInventory("Handkerchief"));
		Lab.PipeInteract pipe = Get<Lab.PipeInteract>("Pipe");
		Tap(pipe);
		Assert.True(pipe.water.isPlaying);
		// Merging cupA with the pipe must leave cupA exactly where it stood and the water still
		// running.
		Vector3 stood = cupA.transform.position;
		Combine(cupA, pipe);
		Assert.Equal(stood, cupA.transform.position);
		Assert.True(pipe.water.isPlaying);
		// Merging cupA into cupB hides the handkerchief on cupB.
		Combine(cupA, cupB);
		Assert.False(cupB.handkerchief.activeSelf);
		Lab.BunsenBurnerInteract burner = Get<Lab.BunsenBurnerInteract>("BunsenBurner");
		// Console output is redirected to catch the conversation log line that the burner's
		// Inspect prints.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Click("(Interact)Inspect");
			Tap(burner);
		}
		finally
		{
			// Restored in finally so that a failing tap does not leave later output going into the
			// StringWriter.
			Console.SetOut(console);
		}
		Assert.Contains("Playing conversation: BunsenBurner/Inspect", log.ToString());
		// A plain tap on the burner, then merging cupB with the burner, must light the flame.
		Tap(burner);
		Combine(cupB, burner);
		Assert.True(burner.flame.activeSelf);
		Tap(Get<Lab.TankInteract>("Tank"));
		Combine(cupB, Get<Lab.TankInteract>("Tank"));
		// Using cupB starts the assistant's visit, which records AsistantEntered.
		Tap(cupB, "Use");
		Assert.True(Scene.state.IsDefined("LaboratoryScene@AsistantEntered"));
		Assert.False(asistant.gameObject.activeSelf);
		// The assistant must have walked in and out, ending hidden near w[4].
		Assert.True(Flat(asistant.transform.position, new Vector3(6, 0, 0)) < 0.4f, "came in and left");

		// Leaving through the door reaches HallRoom, and cupB's saved cupState reads "Empty".
		Tap(door);
		Enter("HallRoom");
		Assert.Equal("Empty", Scene.state.Get("LaboratoryScene@CupB:cupState"));

		// Back in the laboratory: what was done stays done.
		Scene.state.Set("LaboratoryScene@CupA:cupState", "HotWater");
		// CupA's saved state was set to HotWater before this reload, and the reloaded cup must
		// show its water at a local scale of 2.3. Papers stay gone and the Handkerchief stays
		// used.
		Scene.LoadNewScene("LaboratoryScene");
		Enter("LaboratoryScene");
		Assert.False(papers.gameObject.activeSelf);
		Assert.True(cupA.gameObject.activeSelf);
		Assert.Equal(new Vector3(2.3f, 2.3f, 2.3f), cupA.waterInCup.transform.localScale);
		Assert.False(Scene.items.HasInInventory("Handkerchief"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FlashbackDoorLeadsToTheHallAndInkOnTheMarkerMakesPeterFaintBackIntoTheLab()
	{
		LaboratoryRoomFlashback.MarkerInteract marker = null;
		CSOverlayUI overlay = null;
		scenes["LaboratorySceneFlashback"] = () =>
		{
			// Three waypoints. The door is inspected from w[1] and leads through to w[2]; the
			// marker is reached from w[0].
			CSWaypoint[] w = Floor(0, 1.5f, 3);
			var door = At<LaboratoryRoomFlashback.DoorInteract>("Door", 2);
			// Only DoorOpen2 is registered. The test asserts it is still playing 200 frames after
			// the tap.
			door.gameObject.AddComponent<Animation>().clips["DoorOpen2"] = 10;
			door.inspectLocation = door.stepAsideLocation = w[1];
			door.moveThrough = w[2];
			door.handlePivot = Child("DoorHandle", door);
			marker = At<LaboratoryRoomFlashback.MarkerInteract>("Marker", 0.3f);
			marker.inspectLocation = w[0];
			// The overlay is shared by the marker and the test and starts inactive. Fainting must
			// show it and raise its background alpha.
			marker.overlay = overlay = Levels.Make("Overlay", null).AddComponent<CSOverlayUI>();
			overlay.label = Child("Text", overlay).AddComponent<UILabel>();
			overlay.background = Child("Black", overlay).AddComponent<UITiledSprite>();
			overlay.gameObject.SetActive(false);
		};
		Load("LaboratorySceneFlashback");
		// Begin is used instead of Tap so that frames can run while the door animation is still
		// playing, before the level changes to HallRoomFlashback.
		Begin(Get<LaboratoryRoomFlashback.DoorInteract>("Door"));
		EngineHost.Step(200);
		Assert.True(EngineHost.Find("Door").animation.isPlaying);
		Enter("HallRoomFlashback");

		// Ink is given in the hall, then the flashback lab is reloaded so the Ink item can be
		// selected and used on the marker.
		Scene.items.AddToInventory("Ink");
		Scene.LoadNewScene("LaboratorySceneFlashback");
		Enter("LaboratorySceneFlashback");
		Click("Ink");
		Begin(marker);
		// Waits up to 1000 frames for the overlay to be shown and more than half opaque. Running
		// out does not fail here; the assertions after it do.
		for (int i = 0; i < 1000 && !(overlay.gameObject.activeSelf && overlay.background.alpha > 0.5f); i++)
			EngineHost.Step();
		Assert.False(Scene.items.HasInInventory("Ink"));
		// Peter must be in the Faint state, and the next level entered is the present-day
		// LaboratoryScene.
		Assert.True(Peter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Faint"));
		Enter("LaboratoryScene");
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SecretLabTheVaccineBlowsTheTankPeterSwingsOutOnTheWireToTheBackyard()
	{
		GameObject wire = null, fire = null, explosion = null;
		Transform hook = null, end = null;
		scenes["SecretLab"] = () =>
		{
			// Three waypoints. The tank is used from w[0], entered at w[1] and left at w[2].
			CSWaypoint[] w = Floor(0, 1.5f, 4);
			// The enter event lives on its own object, and the Settle after Load waits for it.
			Levels.Make("Enter", null).AddComponent<SecretLab.OnEnterEvent>();
			// The wire event sits on Peter, with the wire hidden and the exploded parts shown
			// until the escape.
			SecretLab.OnWireEvent onWire = Scene.mainCharacter.gameObject.AddComponent<SecretLab.OnWireEvent>();
			wire = onWire.wire = Child("Wire", onWire, false);
			onWire.explodedParts = Child("Parts", onWire);
			At<SecretLab.VialInteract>("Vial", 0.4f).location = w[0];
			At<SecretLab.BigContainerInteract>("Container", -0.5f).location = w[0];
			At<SecretLab.MediumTankInteract>("MediumTank", 0.8f).location = w[0];
			SecretLab.TankInteract tank = At<SecretLab.TankInteract>("Tank", -0.2f);
			tank.location = w[0];
			tank.enterLocation = w[1];
			tank.exitLocation = w[2];
			fire = tank.fire = Child("Fire", tank, false);
			// The blast trigger at x = 3.5 starts inactive. The tank holds it as explosionTrigger,
			// and the zone holds the explosion and the swing from the hook at (4.5,2.5,0) to the
			// wire end at (7,1.5,0).
			SecretLab.ExplosionTrigger zone = Prop<SecretLab.ExplosionTrigger>("Blast", new Vector3(3.5f, 0.5f, 0));
			zone.GetComponent<BoxCollider>().isTrigger = true;
			explosion = zone.explosion = Child("Explosion", zone, false);
			hook = zone.jumpHookPosition = Levels.Make("Hook", null).transform;
			hook.position = new Vector3(4.5f, 2.5f, 0);
			end = zone.jumpEndPosition = Levels.Make("WireEnd", null).transform;
			end.position = new Vector3(7, 1.5f, 0);
			tank.explosionTrigger = zone.gameObject;
			zone.gameObject.SetActive(false);
		};
		Load("SecretLab");
		Settle();
		// The inspect tool is clicked once, and then the three props are inspected in turn.
		Click("(Interact)Inspect");
		Tap(Get<SecretLab.VialInteract>("Vial"));
		Tap(Get<SecretLab.BigContainerInteract>("Container"));
		Tap(Get<SecretLab.MediumTankInteract>("MediumTank"));
		Assert.Empty(EngineHost.errors);

		// The Vaccine is added directly, and the items UI is refreshed so that clicking it can
		// find the item.
		Scene.items.AddToInventory("Vaccine");
		Scene.itemsUI.UpdateItems();
		Click("Vaccine");
		Begin(Get<SecretLab.TankInteract>("Tank"));
		Vector3 hand = Vector3.zero;
		// Runs until the wire object is destroyed, which Unity's overloaded null reports. While
		// the wire is shown, the fire and the explosion must be shown too, and the hand position
		// is sampled. The last sample must lie within 0.2 of the wire's end.
		for (int i = 0; wire != null; i++)
		{
			Assert.True(i < 2000, "no escape");
			if (wire.activeSelf)
			{
				Assert.True(fire.activeSelf && explosion.activeSelf);
				hand = Peter.pickUpHand.transform.position;
			}
			EngineHost.Step();
		}
		Assert.True((hand - end.position).magnitude < 0.2f, "hung on the wire to its end");
		Enter("SchoolBackyardForward");
		Assert.True(Scene.state.IsDefined("SecretLab@Exploded") && Scene.state.IsDefined("SecretLab@EscapeEvent"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void LabyrinthSendsPeterBackWithoutAFlashlightAndWithOneHeWalksItToTheWaterSupply()
	{
		GameObject torch = null, marker = null;
		CSWaypoint[] w = null;
		scenes["Labyrinth"] = () =>
		{
			// Four waypoints at x = 0, 2, 4 and 6. The ladder, valve and ladder down are all used
			// from w[0].
			w = Floor(0, 2, 4, 6);
			Labyrinth.LadderInteract ladder = At<Labyrinth.LadderInteract>("Ladder", -0.5f);
			ladder.location = w[0];
			At<Labyrinth.ValveInteract>("Valve", 0.5f).location = w[0];
			At<Labyrinth.LadderToWaterSupplyInteract>("LadderDown", -0.3f).location = w[0];
			Labyrinth.LabyrinthInteract ground = Prop<Labyrinth.LabyrinthInteract>("Ground", new Vector3(3, -0.5f, 0));
			ground.GetComponent<BoxCollider>().size = new Vector3(20, 1, 20);
			// The ground's navigator is the CSWaypointNavigator on the waypoints' parent, so
			// clicks on the ground path along this floor.
			ground.navigator = w[0].transform.parent.GetComponent<CSWaypointNavigator>();
			marker = ground.marker = Levels.Make("Marker", null);
			torch = Levels.Make("Torch", null, typeof(Light));
			torch.SetActive(false);
			// The start object ties the torch light to the ladder.
			Labyrinth.Flashlight start = Levels.Make("Start", null).AddComponent<Labyrinth.Flashlight>();
			start.flashlight = torch.GetComponent<Light>();
			start.ladderInteract = ladder;
		};
		// On the first load, without a Flashlight, the game leaves for Map. After the item is
		// added and the level is reloaded, the torch must be on.
		Load("Labyrinth");
		Enter("Map");
		Scene.items.AddToInventory("Flashlight");
		Scene.LoadNewScene("Labyrinth");
		Enter("Labyrinth");
		Settle();
		Assert.True(torch.activeSelf);

		// The mouse is put over w[3] on screen, so tapping the ground targets the far end.
		EngineHost.mousePosition = Camera.main.WorldToScreenPoint(w[3].transform.position);
		Tap(Get<Labyrinth.LabyrinthInteract>("Ground"));
		// From w[0], Peter must stop at w[2], two links away, and not at w[3]. The marker is
		// placed at w[2] and left hidden.
		Assert.True(Flat(Peter.transform.position, w[2].transform.position) < 0.4f, "two links at most");
		Assert.True(marker.transform.position == w[2].transform.position && !marker.activeSelf);

		// The valve is turned, then the ladder down leads to WaterSupplyPreroom.
		Tap(Get<Labyrinth.ValveInteract>("Valve"));
		Tap(Get<Labyrinth.LadderToWaterSupplyInteract>("LadderDown"));
		Enter("WaterSupplyPreroom");
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void WaterSupplyCenterPeterInspectsTheCanister()
	{
		CSWaypoint[] w = null;
		scenes["WaterSupplyCenter"] = () =>
		{
			// The canister at x = 2.5 is inspected from w[1] at x = 2.
			w = Floor(0, 2);
			At<WaterSupplyCenter.CanisterInteract>("Canister", 2.5f).location = w[1];
		};
		Load("WaterSupplyCenter");
		Click("(Interact)Inspect");
		Tap(Get<WaterSupplyCenter.CanisterInteract>("Canister"));
		Assert.True(Flat(Peter.transform.position, w[1].transform.position) < 0.4f);
		// The direction to the canister is flattened to the floor, so Peter's facing is compared
		// without height. It must be within 15 degrees.
		Vector3 to = EngineHost.Find("Canister").transform.position - Peter.transform.position;
		Assert.True(Vector3.Angle(Peter.transform.forward, new Vector3(to.x, 0, to.z)) < 15);
		// After the inspection, the inspect tool is no longer selected.
		Assert.False(Scene.itemsUI.inspectSelected);
		Assert.Empty(EngineHost.errors);
	}
}

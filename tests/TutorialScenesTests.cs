// The two tutorials: "Tutorial" (the main menu's Tutorial button) and "TutorialScene" (New Game's first scene).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialScenesTests : Harness
{
	static CSCharacterController Peter => Scene.mainCharacter;

	/// <summary>
	/// Creates an object already inactive; the tests use these as markers and platforms whose
	/// activation they check later.
	/// </summary>
	static GameObject Off(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = Levels.Make(name, parent, components);
		go.SetActive(false);
		return go;
	}

	/// <summary>The floor's waypoints, "Floor0", "Floor1" ... at the points (x, z), each linked to the next.</summary>
	static CSWaypoint[] Floor(params float[] xz)
	{
		// The flat list is read in pairs, so Floor(0, 0, 0, 3) gives the points (0, 0, 0) and (0,
		// 0, 3); the integer division drops an odd trailing value.
		Vector3[] points = new Vector3[xz.Length / 2];
		for (int i = 0; i < points.Length; i++)
			points[i] = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
		CSWaypointNavigator floor = Waypoints("Floor", points);
		// The tests index the returned waypoints in this order as f[0], f[1] and so on.
		return floor.GetComponentsInChildren<CSWaypoint>();
	}

	static T Trigger<T>(string name, Vector3 at) where T : Component
	{
		// Making the box a trigger means walking into it, not tapping it, sets it off.
		T zone = Prop<T>(name, at);
		zone.GetComponent<BoxCollider>().isTrigger = true;
		return zone;
	}

	/// <summary>A tap on the object, as the interact UI hands it on, then frames.</summary>
	static void Tap(CSInteractableObject o, int frames = 10)
	{
		// A coroutine stops with the object running it, so starting it on the interact UI ties its
		// life to the UI rather than to o.
		During(() => Scene.interactUI.StartCoroutine(o.OnInteract(Vector3.zero)), frames);
	}

	/// <summary>Taps the object, picks Use where it shows the action menu, and waits until Peter is free again.</summary>
	static void Use(CSInteractableObject o)
	{
		Tap(o, 3);
		if (Scene.interactUI.panel.gameObject.activeSelf)
			Click("Use", 1);
		Until(() => !Peter.IsControlled());
	}

	/// <summary>Combines (or, with no second object, inspects) through the items bar's button, then waits until Peter is free.</summary>
	static void Pick(string button, CSInteractableObject o, CSInteractableObject other = null)
	{
		// The mode is chosen first; with other given, the second tap names the object to combine
		// with.
		Click(button, 1);
		Tap(o, 2);
		if (other != null)
			Tap(other, 2);
		Until(() => !Peter.IsControlled());
	}

	static void Until(Func<bool> done, int max = 2000)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < max, "not done after " + max + " frames");
			EngineHost.Step();
		}
	}

	static bool Near(CSWaypoint w)
	{
		Vector3 d = Peter.transform.position - w.transform.position;
		// Ground-plane distance under 0.4, so height does not matter.
		return new Vector2(d.x, d.z).magnitude < 0.4f;
	}

	static void Walk(CSWaypoint w)
	{
		// The move order is given inside a single frame; after arrival five more frames run before
		// the caller's checks.
		During(() => Peter.MoveTo(w), 1);
		Until(() => Near(w));
		EngineHost.Step(5);
	}

	static bool Has(string item) => Scene.items.itemNames.Contains(item);

	[Fact]
	public void TutorialTeachesWalkingTheInterfaceUsingAndCombiningThenReturnsToTheMenu()
	{
		CSWaypoint[] f = null;
		GameObject moveTutorial = null, interfaceTutorial = null, exitMarker = null, tableMarker = null, vodka = null, tablePlatform = null, platform = null, marker1 = null, water = null;
		Tutorial.InteractTutorial interact = null;
		Tutorial.UseWithObjectTutorial useWith = null;
		Tutorial.TableInteract table = null;
		Tutorial.GlassInteract glass = null;
		Tutorial.PipeInteract pipe = null;
		scenes["Tutorial"] = () =>
		{
			// Four waypoints: f[0] is the start, f[1] at (0, 3) lies on the NextTutorial trigger,
			// f[2] at (3, 3) serves the table and the pipe, and f[3] at (3, 6) the glass.
			f = Floor(0, 0, 0, 3, 3, 3, 3, 6);
			moveTutorial = Levels.Make("MoveTutorial", null);
			moveTutorial.AddComponent<Tutorial.MoveToTutorial>().moveToClickMarker = Levels.Make("ClickMarker", null);
			NewTutorialTrigger trigger = Trigger<NewTutorialTrigger>("NextTutorial", new Vector3(0, 0, 3));
			trigger.deactivateTutorial = moveTutorial;

			interact = Levels.Make("InteractTutorial", null).AddComponent<Tutorial.InteractTutorial>();
			interact.interactMarker = tableMarker = Off("TableMarker");
			table = Prop<Tutorial.TableInteract>("Table", new Vector3(4, 0.8f, 3.5f));
			interact.activateObjects = new[] { table.gameObject };
			table.location = f[2];
			table.disableMarker = tableMarker;
			table.tablePlatform = tablePlatform = Levels.Make("TablePlatform", null);
			table.vodka = vodka = Off("VodkaOnTable");
			useWith = Levels.Make("UseWithTutorial", null).AddComponent<Tutorial.UseWithObjectTutorial>();
			useWith.interactMarker = Off("VodkaMarker", null, typeof(Tutorial.ItemMarker));
			useWith.interactMarker2 = Off("VodkaMarker2");
			table.objectUseWithTutorial = useWith;
			table.combineWithTutorial = Levels.Make("CombineTutorial", null).AddComponent<Tutorial.CombineWithTutorial>();
			table.combineWithTutorial.waypoint = f[3];
			table.combineWithTutorial.platform = platform = Off("Platform");
			table.combineWithTutorial.marker1 = marker1 = Off("GlassMarker", null, typeof(AnimateMarker));
			table.combineWithTutorial.marker2 = Off("PipeMarker", null, typeof(AnimateMarker));
			// The interact, table, use-with and combine parts start inactive, and the earlier
			// steps switch them on one after another, as the checks below show.
			foreach (Component c in new Component[] { interact, table, useWith, table.combineWithTutorial })
				c.gameObject.SetActive(false);

			Tutorial.InterfaceTutorial ui = Levels.Make("InterfaceTutorial", null).AddComponent<Tutorial.InterfaceTutorial>();
			ui.exitMarker = exitMarker = Off("ExitMarker", null, typeof(Tutorial.ItemMarker));
			ui.saveMarker = Off("SaveMarker", null, typeof(Tutorial.ItemMarker));
			ui.inspectMarker = Off("InspectMarker", null, typeof(Tutorial.ItemMarker));
			ui.combineMarker = Off("CombineMarker", null, typeof(Tutorial.ItemMarker));
			ui.newTutorial = interact.gameObject;
			// Walking into the trigger hides the move tutorial and shows this interface tutorial,
			// which names the interact tutorial as the one after it.
			trigger.activateTutorial = interfaceTutorial = ui.gameObject;
			ui.gameObject.SetActive(false);

			glass = Prop<Tutorial.GlassInteract>("Glass", new Vector3(3.6f, 0.9f, 6.5f));
			glass.inspectLocation = f[3];
			glass.holdPivot = Levels.Make("HoldPivot", glass.transform);
			glass.holdPivot.transform.localPosition = new Vector3(0, 0.05f, 0);
			pipe = Prop<Tutorial.PipeInteract>("Pipe", new Vector3(3.5f, 1, 2.4f));
			pipe.inspectLocation = f[2];
			pipe.water = Levels.Make("Water", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			water = pipe.water.gameObject;
		};
		Load("Tutorial");
		Assert.True(moveTutorial.activeSelf && !interfaceTutorial.activeSelf);
		Assert.False(Peter.IsControlled());

		// Reaching f[1] crosses the trigger; Peter is then held until he zooms with the scroll
		// wheel.
		Walk(f[1]);
		Assert.False(moveTutorial.activeSelf);
		Assert.True(Peter.IsControlled() && !exitMarker.activeSelf, "waits for a zoom");
		EngineHost.scrollWheel = 1;
		EngineHost.Step(60);
		Assert.False(exitMarker.activeSelf);
		Assert.True(interact.gameObject.activeSelf && table.gameObject.activeSelf && tableMarker.activeSelf);
		// A table-marker scale other than one shows the marker is being animated.
		Assert.NotEqual(Vector3.one, tableMarker.transform.localScale);
		Assert.False(Peter.IsControlled());

		Use(table);
		Until(() => Has("Vodka") && !Peter.IsControlled());
		Assert.True(Near(f[2]) && !tableMarker.activeSelf && useWith.interactMarker.activeSelf);
		Assert.InRange(useWith.interactMarker.transform.localScale.x, 70, 90);
		Assert.True(EngineHost.Find("UI Root/UICamera/ItemsPanel/Vodka").activeSelf);

		// The vodka used on the table goes back onto it and starts the combine step: the platform
		// appears and Peter is taken to f[3].
		Click("Vodka", 1);
		Tap(table);
		Until(() => platform.activeSelf);
		Until(() => !Peter.IsControlled() && Near(f[3]));
		Assert.True(vodka.activeSelf && !Has("Vodka") && !tablePlatform.activeSelf && !useWith.gameObject.activeSelf);
		Assert.True(marker1.activeSelf && marker1.transform.localScale != Vector3.one, "the glass's marker pulses");

		// Using the pipe alone does not start the water.
		Use(pipe);
		Assert.False(water.activeSelf);
		Assert.True(Near(f[2]));
		Use(glass);
		Assert.True(Near(f[3]));
		foreach (CSInteractableObject thing in new CSInteractableObject[] { pipe, table, glass })
			Pick("(Interact)Inspect", thing);
		Assert.True(Near(f[3]));

		// Merging the pipe with the table does not end the tutorial; only merging the glass with
		// the pipe returns to the main menu.
		Pick("(Interact)Merge", pipe, table);
		Assert.Equal("Tutorial", Scene.sceneName);
		Click("(Interact)Merge", 1);
		Tap(glass, 2);
		Tap(pipe, 1);
		Until(() => EngineHost.Find("New Game") != null);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TutorialSceneWakesPeterTeachesHimAndLetsHimOutOnceDressedAndCleanThenRemembersIt()
	{
		CSWaypoint[] f = null;
		CSOverlayUI overlay = null;
		GameObject moveMarker = null, interactMarker = null, marker1 = null, keyMarker = null;
		Material shirt = null;
		Renderer body = null;
		TutorialScene.TShirtInteract tShirt = null;
		TutorialScene.ToothbrushInteract brush = null;
		TutorialScene.ToothpasteInteract paste = null;
		TutorialScene.DoorInteract door = null;
		TutorialScene.PipeInteract pipe = null;
		CSInteractableObject chair = null, computer = null, bed = null;
		scenes["TutorialScene"] = () =>
		{
			// Six waypoints: f[0] at the start beside the chair, f[1] for the computer, f[2] for
			// the T-shirt and the pipe, f[3] for the brush and the paste, f[4] in front of the
			// door and f[5] behind it near the bed.
			f = Floor(0, 0, 0, 3, 3, 3, 3, 6, 0, 6, -3, 6);
			overlay = Levels.Make("Overlay", null).AddComponent<CSOverlayUI>();
			overlay.label = Levels.Make("Label", overlay.transform, typeof(UILabel)).GetComponent<UILabel>();
			overlay.background = Levels.Make("Background", overlay.transform, typeof(UITiledSprite)).GetComponent<UITiledSprite>();
			TutorialScene.IntroductionTutorial intro = Levels.Make("Introduction", null).AddComponent<TutorialScene.IntroductionTutorial>();
			intro.overlay = overlay;
			intro.startWaypoint = f[0];
			intro.keyboard = Levels.Make("Keyboard", null);
			intro.keyboard.transform.position = new Vector3(0.2f, 0.8f, 0.5f);
			intro.moveMarker = moveMarker = Off("MoveMarker");
			Trigger<TutorialScene.MoveTrigger>("MoveTarget", new Vector3(0, 0, 3)).marker = moveMarker;

			TutorialScene.InterfaceTutorial ui = Levels.Make("InterfaceTutorial", null).AddComponent<TutorialScene.InterfaceTutorial>();
			ui.exitMarker = Off("ExitMarker");
			ui.saveMarker = Off("SaveMarker");
			ui.combineMarker = Off("CombineMarker");
			ui.inspectMarker = Off("InspectMarker");
			interactMarker = Off("InteractMarker");
			Levels.Make("InteractTutorial", null).AddComponent<TutorialScene.InteractTutorial>().interactMarker = interactMarker;
			TutorialScene.CombineTutorial combine = Levels.Make("CombineTutorial", null).AddComponent<TutorialScene.CombineTutorial>();
			combine.interactMarker = interactMarker;
			combine.marker1 = marker1 = Off("BrushMarker");
			combine.marker2 = Off("PasteMarker");
			UseWithObjectTutorial useWith = Levels.Make("UseWithTutorial", null).AddComponent<UseWithObjectTutorial>();
			useWith.interactMarker = Off("DoorMarker");
			useWith.keyMarker = keyMarker = Off("KeyMarker");
			// The use-with step hides the brush and paste markers that the combine step showed.
			useWith.disableMarkers = new[] { marker1, combine.marker2 };

			tShirt = Prop<TutorialScene.TShirtInteract>("TShirt", new Vector3(4, 1, 3.5f));
			tShirt.location = f[2];
			tShirt.overlay = overlay;
			tShirt.changeMaterial = shirt = new Material();
			// The body renderer is made a child of Peter so the T-shirt can put its material on
			// him; the test compares the renderer's material with that same Material object.
			GameObject skin = Levels.Make("Body", Peter.transform, typeof(SkinnedMeshRenderer));
			body = skin.GetComponent<SkinnedMeshRenderer>();
			tShirt.charRenderer = (SkinnedMeshRenderer)body;
			tShirt.charWidthOnDistance = skin.AddComponent<CSOutlineWidthBasedOnDistance>();
			tShirt.userLocation = Levels.Make("Mirror", null).transform;
			tShirt.userLocation.position = new Vector3(2, 1, 1);
			brush = Prop<TutorialScene.ToothbrushInteract>("Toothbrush", new Vector3(3.8f, 1, 6.6f));
			brush.location = f[3];
			brush.overlay = overlay;
			paste = Prop<TutorialScene.ToothpasteInteract>("Toothpaste", new Vector3(3.4f, 1, 6.6f));
			paste.location = f[3];
			door = Prop<TutorialScene.DoorInteract>("Door", new Vector3(0, 1, 6.8f));
			door.gameObject.AddComponent<Animation>().clips["DoorOpen2"] = 1;
			door.location = f[4];
			door.inLocation = f[5];
			door.handle = Levels.Make("Handle", door.transform);
			chair = Prop<TutorialScene.ChairInteract>("Chair", new Vector3(-0.5f, 0.5f, 0.5f));
			((TutorialScene.ChairInteract)chair).location = f[0];
			computer = Prop<TutorialScene.ComputerInteract>("Computer", new Vector3(0.5f, 1, 3.5f));
			((TutorialScene.ComputerInteract)computer).location = f[1];
			bed = Prop<TutorialScene.BedInteract>("Bed", new Vector3(-3, 0.5f, 7));
			((TutorialScene.BedInteract)bed).location = f[5];
			pipe = Prop<TutorialScene.PipeInteract>("Pipe", new Vector3(3, 1, 2.3f));
			pipe.location = f[2];
			Levels.Make("OpenPivot", pipe.transform).transform.localPosition = new Vector3(0, 0.1f, 0);
			pipe.water = Levels.Make("Water", null, typeof(ParticleSystem));
		};
		// Each tutorial step is recorded as a TutorialScene@ state symbol, and the test follows
		// progress through these.
		Func<string, bool> done = name => Scene.state.IsDefined("TutorialScene@" + name);
		Load("TutorialScene");
		Assert.True(Peter.IsControlled() && overlay.gameObject.activeSelf);
		Until(() => done("IntroductionTutorialDone"));
		// The introduction hands Peter the RoomKey and then the Handkerchief.
		Assert.Equal(new[] { "RoomKey", "Handkerchief" }, Scene.items.itemNames);
		Assert.True(moveMarker.activeSelf && !overlay.gameObject.activeSelf && !Peter.IsControlled());

		Walk(f[1]);
		Assert.True(done("MoveToComplete") && !moveMarker.activeSelf);
		EngineHost.Step(10);
		EngineHost.scrollWheel = 1;
		Until(() => done("InteractTutorialDone"), 100);
		Assert.True(done("InterfaceTutorialDone") && interactMarker.activeSelf);

		// The key used on the door before Peter is ready leaves him in the scene, at the door's
		// stand point and still holding the key.
		Click("RoomKey", 1);
		Tap(door);
		Until(() => !Peter.IsControlled());
		Assert.True(Near(f[4]) && Has("RoomKey"));
		Assert.Equal("TutorialScene", Scene.sceneName);

		// Putting on the T-shirt swaps the body material and leads on to combining, but does not
		// yet make Peter ready.
		Use(tShirt);
		Until(() => done("CombineTutorialDone"));
		Assert.Same(shirt, body.material);
		Assert.True(marker1.activeSelf && !interactMarker.activeSelf && !done("Ready"));

		Click("(Interact)Merge", 1);
		Tap(brush, 2);
		Tap(paste);
		// Combining the brush and the paste shows the overlay's time-skip line; after that Peter
		// is ready and the key marker shows.
		Until(() => overlay.label.text == "Exactly 5 minutes later ...");
		Until(() => done("UseWithObjectTutorialDone") && !Peter.IsControlled());
		Assert.True(done("Ready") && keyMarker.activeSelf && !marker1.activeSelf);
		// Repeating the combine and the T-shirt after Ready is set must raise no error.
		Pick("(Interact)Merge", brush, paste);
		Use(tShirt);
		Assert.Empty(EngineHost.errors);

		Pick("(Interact)Inspect", paste);
		Assert.True(Near(f[3]));
		// The pipe appears twice, so its first use (i == 3) starts the water and its second stops
		// it; the inspect in between leaves the water running.
		CSInteractableObject[] things = { chair, computer, bed, pipe, pipe, brush, door, tShirt };
		for (int i = 0; i < things.Length; i++)
		{
			Use(things[i]);
			Assert.True(Vector3.Distance(Peter.transform.position, things[i].transform.position) < 2, things[i].name);
			Assert.Equal(i == 3, pipe.water.particleSystem.isPlaying);
			Pick("(Interact)Inspect", things[i]);
			Assert.True(Vector3.Distance(Peter.transform.position, things[i].transform.position) < 2, things[i].name);
		}
		// The handkerchief on the door shows the Unknown subtitle at once, while Peter is still
		// held.
		Click("Handkerchief", 1);
		Tap(door);
		Assert.Equal("I don't know how to do that.", Scene.conversationUI.subtitleLabel.text);
		Until(() => !Peter.IsControlled());

		// Once Peter is ready the key opens the door and leads to BarScene, and both items are
		// kept.
		Click("RoomKey", 1);
		Tap(door);
		Until(() => door.animation.isPlaying);
		Until(() => Scene.sceneName == "BarScene" && Scene.IsSceneTransitionDone());
		Assert.Equal(new[] { "RoomKey", "Handkerchief" }, Scene.items.itemNames);

		// On coming back the scene keeps its finished steps: the shirt stays on, no overlay or
		// markers show and Peter is free at once.
		Scene.LoadNewScene("TutorialScene");
		Until(() => Scene.sceneName == "TutorialScene" && Scene.IsSceneTransitionDone());
		EngineHost.Step(60);
		Assert.Same(shirt, body.material);
		Assert.False(overlay.gameObject.activeSelf || moveMarker.activeSelf || marker1.activeSelf || Peter.IsControlled());
		Assert.Equal(new[] { "RoomKey", "Handkerchief" }, Scene.items.itemNames);
		Assert.Empty(EngineHost.errors);
	}
}

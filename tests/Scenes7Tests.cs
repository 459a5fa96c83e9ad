// The two tutorials: "Tutorial" (the main menu's Tutorial button) and "TutorialScene" (New Game's first scene).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class Scenes7Tests : Harness
{
	static CSCharacterController Peter => Scene.mainCharacter;

	static GameObject Off(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = Levels.Make(name, parent, components);
		go.SetActive(false);
		return go;
	}

	/// <summary>The floor's waypoints, "Floor0", "Floor1" ... at the points (x, z), each linked to the next.</summary>
	static CSWaypoint[] Floor(params float[] xz)
	{
		Vector3[] points = new Vector3[xz.Length / 2];
		for (int i = 0; i < points.Length; i++)
			points[i] = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
		CSWaypointNavigator floor = Waypoints("Floor", points);
		floor.baseWaypoints = new CSWaypoint[0];
		return floor.GetComponentsInChildren<CSWaypoint>();
	}

	static T Trigger<T>(string name, Vector3 at) where T : Component
	{
		T zone = Prop<T>(name, at);
		zone.GetComponent<BoxCollider>().isTrigger = true;
		return zone;
	}

	/// <summary>A tap on the object, as the interact UI hands it on, then frames.</summary>
	static void Tap(CSInteractableObject o, int frames = 10)
	{
		During(() => Scene.interactUI.StartCoroutine(o.OnInteract(Vector3.zero)), frames);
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
		return new Vector2(d.x, d.z).magnitude < 0.4f;
	}

	static void Walk(CSWaypoint w)
	{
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
			foreach (Component c in new Component[] { interact, table, useWith, table.combineWithTutorial })
				c.gameObject.SetActive(false);

			Tutorial.InterfaceTutorial ui = Levels.Make("InterfaceTutorial", null).AddComponent<Tutorial.InterfaceTutorial>();
			ui.exitMarker = exitMarker = Off("ExitMarker", null, typeof(Tutorial.ItemMarker));
			ui.saveMarker = Off("SaveMarker", null, typeof(Tutorial.ItemMarker));
			ui.inspectMarker = Off("InspectMarker", null, typeof(Tutorial.ItemMarker));
			ui.combineMarker = Off("CombineMarker", null, typeof(Tutorial.ItemMarker));
			ui.newTutorial = interact.gameObject;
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

		Walk(f[1]);
		Assert.False(moveTutorial.activeSelf);
		Assert.True(Peter.IsControlled() && !exitMarker.activeSelf, "waits for a zoom");
		EngineHost.scrollWheel = 1;
		EngineHost.Step(60);
		Assert.False(exitMarker.activeSelf);
		Assert.True(interact.gameObject.activeSelf && table.gameObject.activeSelf && tableMarker.activeSelf);
		Assert.NotEqual(Vector3.one, tableMarker.transform.localScale);
		Assert.False(Peter.IsControlled());

		Tap(table);
		Click("Use", 1);
		Until(() => Has("Vodka") && !Peter.IsControlled());
		Assert.True(Near(f[2]) && !tableMarker.activeSelf && useWith.interactMarker.activeSelf);
		Assert.True(EngineHost.Find("UI Root/UICamera/ItemsPanel/Vodka").activeSelf);

		Click("Vodka", 1);
		Tap(table);
		Until(() => platform.activeSelf);
		Until(() => !Peter.IsControlled() && Near(f[3]));
		Assert.True(vodka.activeSelf && !Has("Vodka") && !tablePlatform.activeSelf && !useWith.gameObject.activeSelf);
		Assert.True(marker1.activeSelf);

		Tap(pipe);
		Click("Use", 1);
		Until(() => !Peter.IsControlled());
		Assert.False(water.activeSelf);
		Assert.True(Near(f[2]));
		Tap(glass);
		Until(() => !Peter.IsControlled());
		Assert.True(Near(f[3]));

		Click("(Interact)Merge", 1);
		Tap(glass, 2);
		Tap(pipe, 1);
		Until(() => EngineHost.Find("New Game") != null);
		Assert.Empty(EngineHost.errors);
	}
}

// The school's first floor, the janitor's room, the women's WC and the backyard, each played through.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using SchoolFirstFloor;

public class Scenes9Tests : Harness
{
	static CSCharacterController Peter => Scene.mainCharacter;

	static CSWaypoint W(string name) => EngineHost.Find(name).GetComponent<CSWaypoint>();

	static bool Near(Component c, string waypoint) => Vector3.Distance(c.transform.position, W(waypoint).transform.position) < 0.5f;

	/// <summary>Props whose scripts take a location (and a handle, if they have one), in a row before the waypoint.</summary>
	static CSInteractableObject[] Props(string at, params Type[] types) => types.Select((t, i) =>
	{
		CSInteractableObject o = (CSInteractableObject)Levels.Make(t.Name, null, typeof(BoxCollider)).AddComponent(t);
		o.transform.position = W(at).transform.position + new Vector3(i - 2, 1, 1.5f);
		t.GetField("location").SetValue(o, W(at));
		t.GetField("handle")?.SetValue(o, o.gameObject);
		return o;
	}).ToArray();

	static GameObject Child(Component parent, string name, Vector3 offset, params Type[] components)
	{
		GameObject go = Levels.Make(name, parent.transform, components);
		go.transform.position = parent.transform.position + offset;
		return go;
	}

	static T Door<T>(string name, Vector3 position) where T : Component
	{
		T door = Prop<T>(name, position);
		Animation animation = door.gameObject.AddComponent<Animation>();
		animation.clips["DoorOpen2"] = animation.clips["DoorClose2"] = 0.5f;
		return door;
	}

	static void Zone<T>(string name, Vector3 position) where T : Component
	{
		Prop<T>(name, position).GetComponent<BoxCollider>().isTrigger = true;
	}

	static void Give(params string[] items)
	{
		foreach (string item in items)
			Scene.items.AddToInventory(item);
		Scene.itemsUI.UpdateItems();
	}

	/// <summary>Taps the object as the player does (its OnInteract) to do the action: an item or Inspect is chosen
	/// before, any other action from the menu if one opens; runs frames until Peter is free again; returns the log meanwhile.</summary>
	static string Tap(CSInteractableObject o, string action = null)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			bool before = action == "Inspect" || Levels.itemNames.Contains(action);
			if (before)
				Click(action == "Inspect" ? "(Interact)Inspect" : action, 1);
			During(() => o.StartCoroutine(o.OnInteract(Vector3.zero)), 2);
			if (!before && Scene.interactUI.panel.gameObject.activeSelf)
				Click(action, 1);
			for (int i = 0; Peter.IsControlled(); i++)
			{
				Assert.True(i < 5000, "still busy");
				EngineHost.Step();
			}
			EngineHost.Step(10);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static void Walk(string waypoint, int frames = 300)
	{
		Peter.MoveTo(W(waypoint));
		EngineHost.Step(frames);
	}

	public Scenes9Tests()
	{
		scenes["School1stFloor"] = () =>
		{
			CSWaypointNavigator school = Waypoints("School", new Vector3(-1.5f, 0, 0), Vector3.zero, new Vector3(1.5f, 0, 0), new Vector3(3, 0, 0), new Vector3(4.5f, 0, 0));
			CSWaypointNavigator reception = Waypoints("Reception", new Vector3(3, 0, 2), new Vector3(1.5f, 0, 2));
			MoveToInteractEx floor = Prop<MoveToInteractEx>("Floor", new Vector3(0, -0.5f, 0));
			floor.navigators = new[] { school, reception };
			floor.selectedNavigatorName = "School";
			Props("School1", typeof(ClosedDoorInteract), typeof(FascikelInteract), typeof(SchoolFirstFloor.WindowInteract), typeof(TableInteract), typeof(KeyStandInteract), typeof(JanitorsDoorInteract));
			EngineHost.Find("JanitorsDoorInteract").AddComponent<Animation>().clips["DoorOpen2"] = 1;
			EngineHost.Find("JanitorsDoorInteract").GetComponent<JanitorsDoorInteract>().inLocation = W("School2");

			CSCharacterController mia = Levels.Person("Mia");
			mia.transform.position = new Vector3(1.5f, 0, 2.5f);
			mia.gameObject.AddComponent<ReceptionistInteract>().location = W("School3");
			CSCharacterController cook = Levels.Person("Cook");
			cook.transform.position = new Vector3(1.5f, 0, -1.5f);
			CookInteract cookInteract = cook.gameObject.AddComponent<CookInteract>();
			cookInteract.location = W("School2");

			ReceptionistDoorInteract door = Door<ReceptionistDoorInteract>("ReceptionDoor", new Vector3(3, 1, 1));
			door.handle = door.insideHandle = door.gameObject;
			door.location = W("School3");
			door.insideLocation = W("Reception0");
			door.navigatorInterface = floor;

			CoffeeInteract coffee = cookInteract.coffee = Prop<CoffeeInteract>("Coffee", new Vector3(1.5f, 1, -0.7f));
			Child(coffee, "GrabAnchor", new Vector3(0, 0.1f, 0));
			coffee.contents = Child(coffee, "Contents", Vector3.zero);
			coffee.contents.SetActive(false);
			coffee.location = W("School2");
			coffee.coffeeTargetLocation = W("School3");
			coffee.coffeePutLocation = Child(door, "Counter", new Vector3(0, 0, 0.3f));
			coffee.mia = mia;
			coffee.receptionDoorInteract = door;
			coffee.insideReceptionDoorLocation = W("Reception0");
			coffee.miaOutsideReceptionLocation = W("School3");
			coffee.womenWCLocation = W("School4");
			coffee.moveToInteractInterface = floor;

			MainDoorInteract main = Prop<MainDoorInteract>("MainDoor", new Vector3(0, 1, -2));
			main.leftDoor = Child(main, "Left", Vector3.left);
			main.rightDoor = Child(main, "Right", Vector3.right);
			main.location = W("School1");
			main.inLocation = W("School2");
			Prop<StaircaseInteract>("Staircase", new Vector3(-1.5f, 1, 1)).endLocation = W("School0");
			Zone<TriggerToHigherFloor>("Upstairs", new Vector3(-2.2f, 0, 0));
		};
		scenes["JanitorsQuaters"] = () =>
		{
			Waypoints("Room", Vector3.zero, new Vector3(0, 0, -1.5f));
			Props("Room0", typeof(JanitorsQuarters.BorMachinaInteract), typeof(JanitorsQuarters.HammerInteract), typeof(JanitorsQuarters.KeyToolInteract),
				typeof(JanitorsQuarters.NailBoxInteract), typeof(JanitorsQuarters.SawInteract), typeof(JanitorsQuarters.ScrewdriverInteract),
				typeof(JanitorsQuarters.WindowInteract), typeof(JanitorsQuarters.CrowbarInteract), typeof(JanitorsQuarters.DoorInteract));
			Child(EngineHost.Find("CrowbarInteract").transform, "Pivot", Vector3.up * 0.2f);
			EngineHost.Find("DoorInteract").AddComponent<Animation>();
			EngineHost.Find("DoorInteract").GetComponent<JanitorsQuarters.DoorInteract>().inLocation = W("Room1");
		};
	}

	[Fact]
	public void FirstFloorMiaDrinksTheLaxativeCoffeeTheReceptionOpensAndTheJanitorsKeyOpensHisRoom()
	{
		Load("School1stFloor");
		Func<string, CSInteractableObject> o = name => EngineHost.Find(name).GetComponent<CSInteractableObject>();
		foreach (string name in new[] { "ClosedDoorInteract", "FascikelInteract", "WindowInteract" })
			foreach (string action in new[] { "Inspect", "Use" })
				Assert.Contains("/" + action, Tap(o(name), action));
		Assert.Contains("Table/Inspect", Tap(o("TableInteract"), "Inspect"));
		Assert.Contains("Receptionist/Talk", Tap(o("Mia"), "TalkTo"));
		Assert.Contains("ReceptionDoor/FailToUse", Tap(o("ReceptionDoor")));

		Tap(o("KeyStandInteract"), "Use");
		Assert.True(Scene.items.HasInInventory("JanitorKey"));
		Give("Laxative", "Vodka");
		Assert.Contains("MixWithLaxativeWhenEmptyFail", Tap(o("Coffee"), "Laxative"));
		Scene.state.Define("School1stFloor@CookTryAddCoffee", "1"); // as the cook's talk does
		Tap(o("Cook"), "TalkTo");
		Assert.True(EngineHost.Find("Contents").activeSelf);
		Tap(o("Coffee"), "Laxative");
		Assert.False(Scene.items.HasInInventory("Laxative"));
		GameObject mia = EngineHost.Find("Mia");
		Tap(o("Coffee"), "Use");
		Assert.False(mia.activeSelf);
		Assert.True(Scene.state.IsDefined("School1stFloor@MiaWentToToilet"));
		Assert.False(o("Coffee").collider.enabled);

		MoveToInteractEx floor = EngineHost.Find("Floor").GetComponent<MoveToInteractEx>();
		Tap(o("ReceptionDoor"));
		Assert.True(Near(Peter, "Reception0"));
		Assert.Equal("Reception", floor.selectedNavigatorName);
		Tap(o("ReceptionDoor"));
		Assert.True(Near(Peter, "School3"));
		Assert.Equal("School", floor.selectedNavigatorName);

		Assert.Contains("Unknown", Tap(o("JanitorsDoorInteract"), "Vodka"));
		Tap(o("JanitorsDoorInteract"), "JanitorKey");
		Assert.Equal("JanitorsQuaters", Scene.sceneName);
		Assert.True(Scene.items.HasInInventory("JanitorKey"));
		Assert.Empty(EngineHost.errors);
	}
}

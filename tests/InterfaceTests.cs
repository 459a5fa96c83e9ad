// Tapping objects, the action menu, the inventory bar, the save and exit dialogs, and trigger zones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class InterfaceTests : Harness
{
	// Test-only objects that record the actions performed on them.
	static IEnumerator Record(List<string> done, CSInteractableActions action, object other)
	{
		// Records "Use" alone, or "CombineWith:Socket" when the other party is a component or an
		// item, as the tests check. It yields once so the action lasts a frame.
		done.Add(action + (other is Component c ? ":" + c.name : other is CSItem i ? ":" + i.name : ""));
		yield return null;
	}

	class Prop : CSInteractableObject
	{
		/// <summary>
		/// Inspect, Use and PickUp by default. Tests widen or narrow this with |= and &amp;= before
		/// tapping.
		/// </summary>
		public CSInteractableActions actions = CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.PickUp;
		public readonly List<string> done = new List<string>();
		public override CSInteractableActions GetAvailableActions() => actions;
		public override IEnumerator PerformAction(CSInteractableActions action, object other) => Record(done, action, other);
	}

	/// <summary>
	/// A one-action object: a single tap on it records Use and leaves no selection circle.
	/// </summary>
	class Insta : CSInstaInteractableObject
	{
		public readonly List<string> done = new List<string>();
		public override CSInteractableActions GetAvailableActions() => CSInteractableActions.Use;
		public override IEnumerator PerformAction(CSInteractableActions action, object other) => Record(done, action, other);
	}

	class SectorProp : CSInteractableObjectEx
	{
		public readonly List<string> done = new List<string>();
		public override CSInteractableActions GetAvailableActions() => CSInteractableActions.Use;
		public override IEnumerator PerformAction(CSInteractableActions action, object other) => Record(done, action, other);
	}

	class TriggerRecorder : MonoBehaviour
	{
		public readonly List<string> heard = new List<string>();
		/// <summary>
		/// Written as a coroutine that waits a frame before recording, so the test steps several
		/// frames before checking.
		/// </summary>
		IEnumerator OnTriggerEnter(Collider c) { yield return null; heard.Add("enter " + c.name); }
		void OnTriggerExit(Collider c) => heard.Add("exit " + c.name);
	}

	/// <summary>
	/// Levels.Make adds the collider and T together, and the component is fetched back from the new
	/// object.
	/// </summary>
	static T Place<T>(string name, Vector3 at) where T : Component
	{
		GameObject go = Levels.Make(name, null, typeof(BoxCollider), typeof(T));
		go.transform.position = at;
		return go.GetComponent<T>();
	}

	static Vector3 At(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

	/// <summary>
	/// Moves the mouse and sets a single touch to the same point, then runs one frame so the game
	/// reads them.
	/// </summary>
	static void Touch(Vector3 p, TouchPhase phase)
	{
		EngineHost.mousePosition = p;
		EngineHost.touches = new[] { new Touch { position = p, phase = phase } };
		EngineHost.Step();
	}

	/// <summary>
	/// Began and Ended come on two separate frames, then extra frames let the tap's result settle.
	/// </summary>
	static void Tap(Vector3 p, int frames = 3)
	{
		Touch(p, TouchPhase.Began);
		Touch(p, TouchPhase.Ended);
		EngineHost.Step(frames);
	}

	static GameObject Circle(int i) => Scene.interactUI.selectionPanel.transform.FindChild("Sprite (Circle) " + i).gameObject;
	static string Label(int i) => Scene.interactUI.selectionPanel.transform.FindChild("USelectedLabel" + i).GetComponent<UILabel>().text;
	static string Subtitle => Scene.conversationUI.subtitleLabel.text;

	[Fact]
	public void TapSelectsAnObjectAndItsActionMenuRunsTheChosenAction()
	{
		Load("HallRoom");
		Prop lamp = Place<Prop>("Lamp", new Vector3(1.2f, 1, 1));
		Prop vase = Place<Prop>("Vase", new Vector3(2.2f, 1, 1));
		EngineHost.Step();
		// A point between the lamp (1.2,1,1) and the vase (2.2,1,1) selects both, labelled in that
		// order.
		Tap(Camera.main.WorldToScreenPoint(new Vector3(1.68f, 1, 0.5f)));
		Assert.True(Circle(0).activeSelf && Circle(1).activeSelf);
		Assert.Equal(new[] { "Lamp", "Vase" }, new[] { Label(0), Label(1) });

		// Tapping the lamp's own tag opens its menu, with Use, PickUp and Inspect but no TalkTo.
		// It hides the circles and holds Peter's control while the menu is open.
		Tap(At(lamp), 10);
		Assert.True(Scene.interactUI.panel.gameObject.activeSelf);
		Assert.False(Circle(0).activeSelf);
		Assert.True(EngineHost.Find("Use") != null && EngineHost.Find("PickUp") != null && EngineHost.Find("Inspect") != null);
		Assert.Null(EngineHost.Find("TalkTo"));
		Assert.True(Scene.mainCharacter.IsControlled());
		Click("Use", 10);
		Assert.Equal(new[] { "Use" }, lamp.done);
		Assert.Empty(vase.done);
		Assert.False(Scene.interactUI.panel.gameObject.activeSelf);
		Assert.False(Scene.mainCharacter.IsControlled());

		// Pressed away from every tag, released on one: that object's menu opens.
		Tap(Camera.main.WorldToScreenPoint(new Vector3(1.68f, 1, 0.5f)));
		// Pressed at (900,700), away from every tag, then released on the vase.
		Touch(new Vector3(900, 700, 0), TouchPhase.Began);
		Touch(At(vase), TouchPhase.Ended);
		EngineHost.Step(10);
		Assert.True(Scene.interactUI.panel.gameObject.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void OneActionInstaObjectsEmptyTapsTheItemsStripAndSectors()
	{
		Load("HallRoom");
		Prop door = Place<Prop>("Door", new Vector3(-1.5f, 1, 1));
		door.actions = CSInteractableActions.Use | CSInteractableActions.Inspect;
		Insta floor = Place<Insta>("Floor", new Vector3(1.5f, 1, 1));
		SectorProp upstairs = Place<SectorProp>("Stairs", new Vector3(1.5f, 2.5f, 3));
		// Placed under screen point (150,30), four units from the camera, low on the screen. The
		// tap there selects nothing.
		Prop low = Place<Prop>("Low", Camera.main.ScreenToWorldPoint(new Vector3(150, 30, 4)));
		EngineHost.Step();

		// The door offers Use and Inspect. After two taps only Use is recorded and no menu stays
		// open.
		Tap(At(door));
		Tap(At(door));
		Assert.Equal(new[] { "Use" }, door.done);
		Assert.False(Scene.interactUI.panel.gameObject.activeSelf);

		Tap(At(floor));
		Assert.Equal(new[] { "Use" }, floor.done);
		Assert.False(Circle(0).activeSelf);

		Tap(new Vector3(900, 700, 0));
		Tap(At(low));
		Assert.False(Circle(0).activeSelf);

		// With only "Ground" culled in, the object in sector "Upstairs" cannot be selected. Once
		// both sectors are allowed, the same tap selects it.
		upstairs.sector = "Upstairs";
		Scene.interactUI.SetCullingSector("Ground");
		Tap(At(upstairs));
		Assert.False(Circle(0).activeSelf);
		Scene.interactUI.SetCullingSectors(new[] { "Ground", "Upstairs" });
		Tap(At(upstairs));
		Assert.Equal("Stairs", Label(0));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void DraggingOneSelectedObjectOntoAnotherCombinesThem()
	{
		Load("HallRoom");
		Prop wire = Place<Prop>("Wire", new Vector3(-1.2f, 1, 1));
		Prop socket = Place<Prop>("Socket", new Vector3(1.2f, 1, 1));
		wire.actions |= CSInteractableActions.CombineWith;
		EngineHost.Step();
		// The first round has CombineWith, so dropping onto the socket records
		// "CombineWith:Socket" on the wire. The second round runs without it, records nothing and
		// shows the refusal line.
		for (int round = 0; round < 2; round++)
		{
			Tap(At(wire));
			Touch(At(wire), TouchPhase.Began);
			Assert.True(Scene.interactUI.dragLine.gameObject.activeSelf);
			Touch(At(socket), TouchPhase.Ended);
			Assert.Equal("Wire\nwith\nSocket", Label(0));
			Assert.Same(wire, Scene.itemsUI.combineFirstObject);
			Tap(At(socket));
			wire.actions &= ~CSInteractableActions.CombineWith;
		}
		Assert.Equal(new[] { "CombineWith:Socket" }, wire.done);
		Assert.Empty(socket.done);
		Assert.Equal("These two don't go together.", Subtitle);
		// After 200 frames the subtitle is done, combine mode is off and Peter is free again.
		EngineHost.Step(200);
		Assert.False(Scene.itemsUI.combineSelected || Scene.mainCharacter.IsControlled());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ItemsBarShowsHeldItemsAndUsesTheSelectedOneWithAnObject()
	{
		Load("HallRoom");
		Prop machine = Place<Prop>("Machine", new Vector3(1.2f, 1, 1));
		machine.actions = CSInteractableActions.UseWith | CSInteractableActions.Use;
		Prop plant = Place<Prop>("Plant", new Vector3(-1.2f, 1, 1));
		foreach (string item in new[] { "Vodka", "Crowbar", "RoomKey" })
			Scene.items.AddToInventory(item);
		Scene.itemsUI.UpdateItems();
		Assert.NotNull(EngineHost.Find("Crowbar"));
		// The crowbar is removed again and the bar rebuilt. The later-added RoomKey sits to the
		// left of Vodka.
		Scene.items.RemoveFromInventory("Crowbar");
		Scene.itemsUI.UpdateItems();
		EngineHost.Step();
		GameObject key = EngineHost.Find("RoomKey"), vodka = EngineHost.Find("Vodka");
		Assert.Null(EngineHost.Find("Crowbar"));
		Assert.True(key.transform.localPosition.x < vodka.transform.localPosition.x);

		Vector3 rest = vodka.transform.localPosition;
		// Selecting an item lifts its button more than one unit and tints its background to
		// (51,127,255)/255.
		Click("Vodka", 10);
		Assert.True(vodka.transform.localPosition.y > rest.y + 1);
		Assert.True(new Color(51f / 255f, 127f / 255f, 1f, 1f) == vodka.transform.FindChild("Background").GetComponent<UIWidget>().color);
		// Two taps on the machine use the selected vodka with it and drop the button back to its
		// rest position.
		Tap(At(machine));
		Tap(At(machine), 15);
		Assert.Equal(new[] { "UseWith:Vodka" }, machine.done);
		Assert.Equal(rest, vodka.transform.localPosition);

		// The plant offers no UseWith, so the same two taps give the refusal line, record nothing
		// and clear the selection.
		Click("Vodka", 3);
		Tap(At(plant));
		Tap(At(plant));
		Assert.Equal("I don't know how to do that.", Subtitle);
		Assert.Empty(plant.done);
		Assert.Null(Scene.itemsUI.selectedItemObject);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void InspectHintAndMergeButtonsSwitchModeForTheNextTap()
	{
		Load("HallRoom");
		Prop box = Place<Prop>("Box", new Vector3(-1.2f, 1, 1));
		Prop lid = Place<Prop>("Lid", new Vector3(1.2f, 1, 1));
		lid.actions |= CSInteractableActions.CombineWith;
		Scene.items.AddToInventory("RoomKey");
		Scene.itemsUI.UpdateItems();
		EngineHost.Step();

		Click("(Interact)Inspect");
		Tap(At(box));
		Tap(At(box));
		Assert.Equal(new[] { "Inspect" }, box.done);
		Assert.False(Scene.itemsUI.inspectSelected);

		Click("(Interact)Hint");
		Tap(At(box));
		Tap(At(box));
		Assert.Equal("I should look around a bit more.", Subtitle);
		EngineHost.Step(200);
		Assert.False(Scene.itemsUI.hintSelected || Scene.mainCharacter.IsControlled());

		// Console output is captured to catch the conversation log line. The finally block puts
		// the old writer back even if an assertion fails.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			// Inspect mode followed by a bar item plays that item's inspect conversation and holds
			// control until it ends.
			Click("(Interact)Inspect", 1);
			Click("RoomKey", 1);
			Assert.True(Scene.mainCharacter.IsControlled());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Playing conversation: Inventory/RoomKey/Inspect", log.ToString());
		EngineHost.Step(5);
		Assert.False(Scene.itemsUI.inspectSelected || Scene.mainCharacter.IsControlled());

		// In merge mode the first object tapped is held. The second, which has CombineWith,
		// records it with the first as the other party.
		Click("(Interact)Merge");
		Tap(At(box));
		Tap(At(box));
		Assert.Same(box, Scene.itemsUI.combineFirstObject);
		Tap(At(lid));
		Tap(At(lid));
		Assert.Equal(new[] { "CombineWith:Box" }, lid.done);
		Assert.False(Scene.itemsUI.combineSelected);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ItemsPanelIsKeptWithinTheScreen()
	{
		Load("HallRoom");
		foreach (string item in Levels.itemNames)
			Scene.items.AddToInventory(item);
		Scene.itemsUI.UpdateItems();
		UIPanel panel = Scene.itemsUI.panel;
		// Slack is half of what the items span beyond 1024. For example, a span of 1400 gives 188,
		// and the clip's x is then held between -188 and 188 when pushed to -1000 or 1000.
		float slack = (panel.clipRange.z - 1024) / 2;
		panel.clipRange = new Vector4(-1000, 0, panel.clipRange.z, 64);
		EngineHost.Step();
		Assert.Equal(-slack, panel.clipRange.x, 3);
		Assert.Equal(new Vector3(slack, 32, 0), panel.transform.localPosition);
		panel.clipRange = new Vector4(1000, 0, panel.clipRange.z, 64);
		EngineHost.Step();
		Assert.Equal(slack, panel.clipRange.x, 3);

		// On a screen 1080 pixels tall the panel still spans all the items.
		float content = panel.clipRange.z;
		// At 1440x1080 the clip width stays the content width. At 1920 wide it becomes
		// 1070·1920/1080, about 1902.22. The finally block restores the 1024x768 screen for other
		// tests.
		EngineHost.screenWidth = 1440;
		EngineHost.screenHeight = 1080;
		try
		{
			Scene.itemsUI.UpdateItems();
			Assert.Equal(content, panel.clipRange.z);
			EngineHost.screenWidth = 1920;
			Scene.itemsUI.UpdateItems();
			Assert.Equal(1070f * 1920 / 1080, panel.clipRange.z, 3);
		}
		finally
		{
			EngineHost.screenWidth = 1024;
			EngineHost.screenHeight = 768;
		}
	}

	[Fact]
	public void SaveDialogOpensOnlyWithControlBlocksTapsAndSavesASlot()
	{
		Load("HallRoom");
		Prop lamp = Place<Prop>("Lamp", new Vector3(1.2f, 1, 1));
		// With control taken, the save button does nothing.
		Scene.mainCharacter.TryAllocateControl();
		Click("(Option)Save");
		Assert.False(Scene.itemsUI.saveDialog.gameObject.activeSelf);
		Scene.mainCharacter.DeallocateControl();
		Click("(Option)Save");
		Assert.True(Scene.itemsUI.saveDialog.gameObject.activeSelf);
		// A free slot reads "Empty". While the dialog is open, taps in the world select nothing.
		Assert.Equal("Empty", Scene.itemsUI.saveDialog.save2.transform.FindChild("Label").GetComponent<UILabel>().text);
		Tap(At(lamp));
		Assert.False(Circle(0).activeSelf);

		Click("Save2");
		Assert.True(File.Exists(Path.Combine(dataPath, "Save2.xml")));
		// After saving, the slot reads "Hallroom" followed by digits, a colon and two digits in
		// parentheses.
		Assert.Matches(@"^Hallroom \(\d+:\d\d\)$", Scene.itemsUI.saveDialog.save2.transform.FindChild("Label").GetComponent<UILabel>().text);
		Assert.False(Scene.itemsUI.saveDialog.gameObject.activeSelf || Scene.interactUI.blockingMenuPresent);
		Click("(Option)Save");
		// Back closes the dialog without saving and lets taps select objects again.
		Click("Back");
		Assert.False(Scene.itemsUI.saveDialog.gameObject.activeSelf || Scene.interactUI.blockingMenuPresent);
		Tap(At(lamp));
		Assert.True(Circle(0).activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ExitDialogClosesQuitsOrGoesToTheMainMenuAfterAutosaving()
	{
		Load("HallRoom");
		Click("(Option)ZExit");
		Assert.True(Scene.itemsUI.exitDialog.gameObject.activeSelf && Scene.interactUI.blockingMenuPresent);
		Click("No");
		Assert.False(Scene.itemsUI.exitDialog.gameObject.activeSelf || Scene.interactUI.blockingMenuPresent);

		Click("(Option)ZExit");
		// Exit requests a quit and writes Autosave.xml first.
		Click("Exit");
		Assert.True(EngineHost.quitRequested);
		Assert.True(File.Exists(Path.Combine(dataPath, "Autosave.xml")));

		// The autosave is deleted so the check after "To Main Menu" proves that button writes it
		// again.
		File.Delete(Path.Combine(dataPath, "Autosave.xml"));
		Scene.mainCharacter.DeallocateControl();
		Click("To Main Menu");
		Assert.True(File.Exists(Path.Combine(dataPath, "Autosave.xml")));
		Assert.NotNull(EngineHost.Find("New Game"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TriggerZonesHearPeterEnterAndLeave()
	{
		Load("TutorialScene");
		// The zone sits at (5,0,0). Peter at (4.2,0,0) is inside it, and three frames cover the
		// recorder's one-frame wait.
		GameObject zone = Levels.Make("Zone", null, typeof(BoxCollider), typeof(TriggerRecorder));
		zone.transform.position = new Vector3(5, 0, 0);
		zone.GetComponent<BoxCollider>().isTrigger = true;
		TutorialScene.MoveTrigger move = Place<TutorialScene.MoveTrigger>("MoveTarget", new Vector3(0, 0, 5));
		move.GetComponent<BoxCollider>().isTrigger = true;
		move.marker = Levels.Make("Marker", null);
		TriggerRecorder recorder = zone.GetComponent<TriggerRecorder>();
		Transform peter = Scene.mainCharacter.transform;

		EngineHost.Step(2);
		Assert.Empty(recorder.heard);
		peter.position = new Vector3(4.2f, 0, 0);
		EngineHost.Step(3);
		Assert.Equal(new[] { "enter Peter Frog" }, recorder.heard);
		peter.position = new Vector3(2, 0, 0);
		EngineHost.Step(2);
		Assert.Equal(new[] { "enter Peter Frog", "exit Peter Frog" }, recorder.heard);

		// Peter at (0,0,4.4) reaches the move target at (0,0,5). This defines the completion key,
		// hides the marker and disables the target's collider.
		peter.position = new Vector3(0, 0, 4.4f);
		EngineHost.Step(2);
		Assert.True(Scene.state.IsDefined("TutorialScene@MoveToComplete"));
		Assert.False(move.marker.activeSelf || move.GetComponent<BoxCollider>().enabled);
		Assert.Empty(EngineHost.errors);
	}
}

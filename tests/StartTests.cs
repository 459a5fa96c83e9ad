/*
 * Follows the way from the main menu into play: reaching each menu button's scene, keeping options
 * and saves through PlayerPrefs and slot files, and carrying state, items and marked fields across
 * scene changes and loaded saves. Buttons are pressed either with Click or, in CallHandler, by
 * calling the button's onClick listener directly. Some tests replace a scene's builder in the
 * scenes table before loading it, so the scene holds only the objects the test needs.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : Harness
{
	/// <summary>
	/// A small interactable whose one state-variable field lets the scene-change test see whether
	/// marked fields are saved and restored; it offers only Use, and using it does nothing.
	/// </summary>
	public class Door : CSInteractableObject
	{
		[StateVariable]
		public bool open;

		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			yield break;
		}
	}

	/// <summary>
	/// Calls the button's onClick delegate directly instead of clicking, then runs frames; it
	/// throws if the object has no UIEventListener or if onClick is unset.
	/// </summary>
	static void CallHandler(string name, int frames = 10)
	{
		GameObject go = EngineHost.Find(name);
		During(() => go.GetComponent<UIEventListener>().onClick(go), frames);
	}

	static bool Enabled(string name)
	{
		return EngineHost.Find(name).GetComponent<UIButton>().isEnabled;
	}

	[Fact]
	public void MainMenuSlidesInPlaysMusicAndMarksTheCopyNotGenuine()
	{
		// The volume is stored before the menu loads, so the Music source must start at 0.7.
		PlayerPrefs.SetFloat("Options/musicVolume", 0.7f);
		Application.LoadLevel("Main Menu");
		EngineHost.Step(2);
		// Two frames in, the panel is still past the screen's left edge; 100 frames later it has
		// reached zero.
		Vector3 start = EngineHost.Find("Panel").transform.localPosition;
		EngineHost.Step(100);
		Assert.True(start.x < -EngineHost.screenWidth / 2);
		Assert.Equal(Vector3.zero, EngineHost.Find("Panel").transform.localPosition);
		Assert.Equal(0.7f, EngineHost.Find("Music").GetComponent<AudioSource>().volume);
		Assert.True(EngineHost.Find("Music").GetComponent<AudioSource>().isPlaying);
		Assert.NotNull(EngineHost.Find("Panel/Genuine Label"));
		Assert.False(Enabled("Panel/Continue"));
		Assert.False(Enabled("Panel/Load Game"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void NewGameStartsTheTutorialSceneWithAFreshState()
	{
		Load("Main Menu");
		Click("New Game", 10);
		Assert.Equal("TutorialScene", Scene.sceneName);
		Assert.True(Scene.IsSceneTransitionDone());
		// A new game starts with an empty state, and the Unknown conversation already has its
		// subtitle.
		Assert.Empty(Scene.state);
		Assert.Equal(new[] { "I don't know how to do that." }, Scene.conversationUI.GetSubtitles("Unknown"));
		Assert.True(EngineHost.Find("UI Root/UICamera/ItemsPanel/(Option)Save").activeSelf);
		Assert.Null(EngineHost.Find("Panel"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ContinueLoadsTheAutosaveWhereThereIsOne()
	{
		Application.LoadLevel("Main Menu");
		EngineHost.Step(2);
		// Continue starts disabled; it becomes enabled only after the autosave below, and it then
		// restores the scene, Peter's position and the drawer flag.
		Assert.False(Enabled("Panel/Continue"));

		Load("Cabinet");
		Scene.mainCharacter.transform.position = new Vector3(2, 0, 3);
		Scene.state.Set("Cabinet@Drawer:open", "True");
		Scene.Autosave();
		Application.LoadLevel("Main Menu");
		EngineHost.Step(2);
		Assert.True(Enabled("Panel/Continue"));
		CallHandler("Panel/Continue");
		Assert.Equal("Cabinet", Scene.sceneName);
		Assert.Equal(new Vector3(2, 0, 3), Scene.mainCharacter.transform.position);
		Assert.Equal("True", Scene.state.Get("Cabinet@Drawer:open"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void LoadGameListsTheSlotsLoadsOneAndGoesBack()
	{
		Load("HallRoom");
		Scene.state.SaveXml("Save2.xml");
		Load("Main Menu");
		CallHandler("Panel/Load Game", 3);
		// The slot label's time comes from the save file's last write time, formatted as H:mm.
		string time = File.GetLastWriteTime(CSSceneState.GetXmlPath("Save2.xml")).ToString("H:mm");
		Assert.Equal("Hallroom (" + time + ")", EngineHost.Find("Camera/Slot2/Label").GetComponent<UILabel>().text);
		Assert.Equal("Empty", EngineHost.Find("Camera/Slot1/Label").GetComponent<UILabel>().text);
		Click("Camera/Back", 2);
		Assert.NotNull(EngineHost.Find("Panel/New Game"));

		CallHandler("Panel/Load Game", 3);
		// Clicking the empty Slot1 keeps the load screen and its music up without errors; loading
		// Slot2 shows that the load screen is a scene of its own, named Load Game.
		Click("Camera/Slot1", 10);
		Assert.Equal("Empty", EngineHost.Find("Camera/Slot1/Label").GetComponent<UILabel>().text);
		Assert.True(EngineHost.Find("Music").GetComponent<AudioSource>().isPlaying);
		Assert.Empty(EngineHost.errors);
		Click("Camera/Slot2", 10);
		Assert.Equal("HallRoom", Scene.sceneName);
		Assert.Equal("Load Game", Scene.previousSceneName);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void OptionsShowStoredValuesStoreChangesAndSetTheMusicAtOnce()
	{
		PlayerPrefs.SetInt("Options/subtitles", 0);
		Load("Main Menu");
		Click("Options", 3);
		Assert.False(EngineHost.Find("Camera/Subtitles").GetComponent<UICheckbox>().isChecked);
		UISlider music = EngineHost.Find("Camera/Music Volume").GetComponent<UISlider>();
		Assert.Equal(0.4f, music.sliderValue);
		music.sliderValue = 0.9f;
		// The slider changes the Music source's volume at once, before Back is pressed; a
		// CSOptions created afterwards reads both changes back.
		Assert.Equal(0.9f, EngineHost.Find("Music").GetComponent<AudioSource>().volume);
		EngineHost.Find("Camera/Subtitles").GetComponent<UICheckbox>().isChecked = true;
		Click("Camera/Back", 2);
		Assert.NotNull(EngineHost.Find("Panel/New Game"));
		CSOptions stored = new CSOptions();
		Assert.Equal(0.9f, stored.musicVolume);
		Assert.True(stored.subtitles);
	}

	[Fact]
	public void TutorialLoadsItsLevelAndExitQuits()
	{
		Load("Main Menu");
		Click("Tutorial", 10);
		Assert.Equal("Tutorial", Scene.sceneName);
		Load("Main Menu");
		// One frame is enough for Exit to ask the host to quit.
		Click("Exit", 1);
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void ChangingSceneCarriesStateItemsAndSavedFieldsAndPlacesPeter()
	{
		scenes["HallRoom"] = () =>
		{
			// The door starts inactive, so it is found through Resources.FindObjectsOfTypeAll,
			// which also returns inactive objects.
			Prop<Door>("Door", Vector3.zero).gameObject.SetActive(false);
			// This enter point reacts to Cabinet as the previous scene, so returning from Cabinet
			// places Peter at (4, 0, 1).
			Prop<CSEnterPoint>("FromCabinet", new Vector3(4, 0, 1)).prevSceneNameTrigger = "Cabinet";
		};
		Load("HallRoom");
		((Door)Resources.FindObjectsOfTypeAll(typeof(Door))[0]).open = true;
		Scene.items.AddToInventory("Crowbar");
		// Leaving HallRoom writes Autosave.xml, and the door's open flag, the crowbar and the
		// previous scene name all travel along.
		Scene.LoadNewScene("Cabinet");
		EngineHost.Step(10);
		Assert.Equal("Cabinet", Scene.sceneName);
		Assert.Equal(new[] { "Crowbar" }, Scene.items.itemNames);
		Assert.Equal("HallRoom", Scene.previousSceneName);
		Assert.True(File.Exists(CSSceneState.GetXmlPath("Autosave.xml")));

		Scene.LoadNewScene("HallRoom");
		EngineHost.Step(10);
		Assert.True(((Door)Resources.FindObjectsOfTypeAll(typeof(Door))[0]).open);
		Assert.Equal(new Vector3(4, 0, 1), Scene.mainCharacter.transform.position);
		Assert.True(EngineHost.Find("UI Root/UICamera/ItemsPanel/Crowbar").activeSelf);

		Scene.state.SaveXml("Save1.xml");
		Load("Main Menu");
		// Loading the slot from the main menu restores both the marked field and the items.
		During(() => CSScene.LoadFromXml("Save1.xml"));
		Assert.True(((Door)Resources.FindObjectsOfTypeAll(typeof(Door))[0]).open);
		Assert.Equal(new[] { "Crowbar" }, Scene.items.itemNames);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void DebugHelpersDefineTheirItemAndSymbolOnceTheSceneIsReady()
	{
		scenes["HallRoom"] = () =>
		{
			// Debug helpers placed when the scene is built define their item and state symbol once
			// the scene is up, with the item also shown on the items panel.
			Levels.Make("Debug", null, typeof(CSListSymbolsDebug));
			Levels.Make("Item", null).AddComponent<CSDefineItemDebug>().itemName = "Vodka";
			CSDefineSymbolDebug symbol = Levels.Make("Symbol", null).AddComponent<CSDefineSymbolDebug>();
			symbol.symbolName = "HallRoom@Janitor:met";
			symbol.symbolValue = "2";
		};
		Load("HallRoom");
		Assert.Equal(new[] { "Vodka" }, Scene.items.itemNames);
		Assert.True(EngineHost.Find("UI Root/UICamera/ItemsPanel/Vodka").activeSelf);
		Assert.Equal("2", Scene.state.Get("HallRoom@Janitor:met"));
		Assert.Empty(EngineHost.errors);
	}
}

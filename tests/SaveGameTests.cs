/*
 * Saves a hall-room game to a slot file and reads it into a fresh CSSceneState, checking that the
 * scene name, Peter's position, the mood and the whole state come back equal. It then checks how
 * LoadGame.SaveSlot labels a used slot and an unused one.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveGameTests : Harness
{
	[Fact]
	public void SavedGameLoadsBackWithSceneCharacterMoodAndState()
	{
		Load("HallRoom");
		Scene.mainCharacter.transform.position = new Vector3(1.5f, 0, -2.25f);
		Scene.state.mood = CSSceneState.Mood.Mood2;
		Scene.state.Define("HallRoom@Door:open", "True");
		Scene.items.AddToInventory("RoomKey");
		Scene.state.SaveXml("Save3.xml");

		CSSceneState loaded = new CSSceneState();
		loaded.LoadXml("Save3.xml");
		Assert.Equal("HallRoom", loaded.currentSceneName);
		Assert.Equal(new Vector3(1.5f, 0, -2.25f), loaded.xmlCharacterPosition);
		Assert.Equal(CSSceneState.Mood.Mood2, loaded.mood);
		Assert.Equal(Scene.state, loaded);
		// A used slot reads the scene name with only its first letter capital, then the file's
		// last write time as H:mm, e.g. Hallroom (9:05) or Hallroom (14:05); a slot with no file
		// reads Empty.
		Assert.Equal("Hallroom (" + File.GetLastWriteTime(CSSceneState.GetXmlPath("Save3.xml")).ToString("H:mm") + ")", LoadGame.SaveSlot.FormatSavedGame("Save3.xml"));
		Assert.Equal("Empty", LoadGame.SaveSlot.FormatSavedGame("Save4.xml"));
	}
}

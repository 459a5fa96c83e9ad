/*
 * Shows one save slot on the load screen and loads it on click. Start labels the slot from
 * "Save<slotIndex>.xml" through FormatSavedGame, which turns the saved scene name and the file's
 * last write time into a readable line, and records whether the file exists. Clicking a filled
 * slot stops the menu music and passes the file to CSScene.LoadFromXml.
 */
using UnityEngine;
using System;
using System.IO;

namespace LoadGame {
		public class SaveSlot : MonoBehaviour {
				/// <summary>
				/// Selects the file, so slot 2 reads "Save2.xml".
				/// </summary>
				public int slotIndex;
				/// <summary>
				/// Set once in Start, so a file written afterwards is not seen until Start runs
				/// again.
				/// </summary>
				bool isEmpty;

				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
						transform.FindChild("Label").GetComponent<UILabel>().text = FormatSavedGame("Save" + slotIndex + ".xml");
						isEmpty = !File.Exists(CSSceneState.GetXmlPath("Save" + slotIndex + ".xml"));
				}

				/// <summary>
				/// Returns "Empty" without parsing when the file is missing; otherwise it loads the
				/// whole state just to read currentSceneName.
				/// </summary>
				public static string FormatSavedGame(string filename) {
						string path = CSSceneState.GetXmlPath(filename);
						if (!File.Exists(path)) {
								return "Empty";
						}

						CSSceneState state = new CSSceneState();
						state.LoadXml(filename);

						DateTime t = File.GetLastWriteTime(path);

						string sceneName;
						// Several scene variants share one display name, and any unlisted scene
						// shows its raw scene name.
						switch (state.currentSceneName) {
								case "Cabinet": sceneName = "Cabinet"; break;
								case "CabinetForward": sceneName = "Cabinet"; break;
								case "CabinetAfterShooting": sceneName = "Cabinet"; break;
								case "TutorialScene": sceneName = "Tutorial"; break;
								case "Tutorial": sceneName = "Tutorial"; break;
								case "HallRoom": sceneName = "Hallroom"; break;
								case "HallroomForward": sceneName = "Hallroom"; break;
								case "HallRoomFlashback": sceneName = "Hallroom"; break;
								case "HallRoomAfterShooting": sceneName = "Hallroom"; break;
								case "BarScene": sceneName = "Bar"; break;
								case "BarSceneForward": sceneName = "Bar"; break;
								case "ClassRoom": sceneName = "Classroom"; break;
								case "ClassroomForward": sceneName = "Classroom"; break;
								case "GeekHome": sceneName = "Liam's room"; break;
								case "GeekLivingRoom": sceneName = "Liam's house"; break;
								case "GeekSecretRoom": sceneName = "Liam's secret room"; break;
								case "JanitorsQuaters": sceneName = "Janitor's room"; break;
								case "LaboratoryScene": sceneName = "Laboratory"; break;
								case "LaboratorySceneFlashback": sceneName = "Laboratory"; break;
								case "Labyrinth": sceneName = "Labyrinth"; break;
								case "Map": sceneName = "Map"; break;
								case "PoliceStation": sceneName = "Police station"; break;
								case "Prolab Reception": sceneName = "ProLab reception"; break;
								case "Prolab": sceneName = "ProLab"; break;
								case "School": sceneName = "Backyard"; break;
								case "SchoolBackyardForward": sceneName = "Backyard"; break;
								case "School1stFloor": sceneName = "School"; break;
								case "SecretLab": sceneName = "Secret Lab"; break;
								case "WaterSupplyCenter": sceneName = "Water Supply"; break;
								case "WaterSupplyPreroom": sceneName = "Water Supply"; break;
								case "WCWomen": sceneName = "Women WC"; break;
								default: sceneName = state.currentSceneName; break;
						}

						// Minutes are padded to two digits but hours are not, so a file written at
						// 9:05 shows as "Laboratory (9:05)" and one written at 14:30 as
						// "Laboratory (14:30)".
						string minStr = t.Minute.ToString();
						if (minStr.Length == 1) {
								minStr = "0" + minStr;
						}
						return sceneName + " (" + t.Hour + ":" + minStr + ")";
				}

				void OnButtonDown(GameObject go) {
						if (isEmpty) {
								return;
						}
						// Only the SoundControl component is destroyed, not its game object, after
						// its audio is stopped.
						MainMenu.SoundControl sc = FindObjectOfType(typeof(MainMenu.SoundControl)) as MainMenu.SoundControl;
						sc.audio.Stop();
						DestroyObject(sc);
						CSScene.LoadFromXml("Save" + slotIndex + ".xml");
				}
		}
}

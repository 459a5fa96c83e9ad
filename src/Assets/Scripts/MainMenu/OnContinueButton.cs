/*
 * Continue button. It is disabled when no "Autosave.xml" exists; otherwise a click stops and
 * removes the menu music control and loads the autosave through CSScene.LoadFromXml.
 */
using UnityEngine;
using System.IO;

namespace MainMenu {
		public class OnContinueButton : MonoBehaviour {
				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
						if (!File.Exists(CSSceneState.GetXmlPath("Autosave.xml"))) {
								UIButton bt = GetComponent<UIButton>();
								bt.isEnabled = false;
						}
				}

				void OnButtonDown(GameObject go) {
						MainMenu.SoundControl sc = FindObjectOfType(typeof(MainMenu.SoundControl)) as MainMenu.SoundControl;
						sc.audio.Stop();
						DestroyObject(sc);
						CSScene.LoadFromXml("Autosave.xml");
				}
		}
}

/*
 * Stops and removes the menu music control, then opens the "Tutorial" scene with
 * Application.LoadLevel rather than through CSScene.
 */
using UnityEngine;

namespace MainMenu {
		public class OnTutorialGameButton : MonoBehaviour {
				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
				}

				void OnButtonDown(GameObject go) {
						MainMenu.SoundControl sc = FindObjectOfType(typeof(MainMenu.SoundControl)) as MainMenu.SoundControl;
						sc.audio.Stop();
						DestroyObject(sc);
						Application.LoadLevel("Tutorial");
				}
		}
}

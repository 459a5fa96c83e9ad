/*
 * Opens the "Options" scene on click; OnBackButton there saves the settings and returns.
 */
using UnityEngine;

namespace MainMenu {
		public class OnOptionsGameButton : MonoBehaviour {
				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
				}

				void OnButtonDown(GameObject go) {
						Application.LoadLevel("Options");
				}
		}
}

/*
 * Returns from the load screen to the "Main Menu" scene when this widget is clicked.
 */
using UnityEngine;

namespace LoadGame {
		public class BackButton : MonoBehaviour {
				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
				}

				void OnButtonDown(GameObject go) {
						Application.LoadLevel("Main Menu");
				}
		}
}

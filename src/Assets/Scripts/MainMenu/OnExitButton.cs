/*
 * Quits the application when this widget is clicked; in the editor the call does nothing.
 */
using UnityEngine;

namespace MainMenu {
		public class OnExitButton : MonoBehaviour {
				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
				}

				void OnButtonDown(GameObject go) {
						Application.Quit();
				}
		}
}

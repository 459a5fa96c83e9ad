/*
 * Opens the "Load Game" scene, where SaveSlot lists the saves, on click.
 */
using UnityEngine;

namespace MainMenu {
		public class OnLoadGameButton : MonoBehaviour {
				void Start() {
						UIEventListener.Get(gameObject).onClick += OnButtonDown;
				}

				void OnButtonDown(GameObject go) {
						Application.LoadLevel("Load Game");
				}
		}
}

/*
 * Map location that walks the character to it and loads sceneName. One frame after data loads it
 * checks two state flags, and if the location should be unavailable it blacks out the outline and
 * turns off the BoxCollider so it can no longer be clicked.
 */
using UnityEngine;
using System.Collections;

namespace Map {
		public class MapObjectInteract : CSInteractableObject {
				public CSWaypoint location;
				public string sceneName;
				public string conditionForEnable;
				public bool forceEnable;
				public string conditionForDisable;

				public override void LoadData() {
						base.LoadData();
						StartCoroutine(DisableInteractIfNeeded());
				}

				IEnumerator DisableInteractIfNeeded() {
						yield return null;

						bool disable = false;
						// Disabled when an enable condition is set, not overridden by forceEnable
						// and not yet defined in the scene state. A defined disable condition
						// disables it whatever forceEnable says.
						if (!string.IsNullOrEmpty(conditionForEnable) && !forceEnable && !scene.state.IsDefined(conditionForEnable)) {
								disable = true;
						}
						if (!string.IsNullOrEmpty(conditionForDisable) && scene.state.IsDefined(conditionForDisable)) {
								disable = true;
						}
						if (disable) {
								print("Disabling " + this.gameObject.name);
								Material m = renderer.material;
								m.SetColor("_OutlineColor", Color.black);
								renderer.material = m;
								GetComponent<BoxCollider>().enabled = false;
								yield return null;
						}
				}

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Use;
				}

				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(location);

								yield return mainCharacter.RotateTowards(gameObject, 0);

								yield return scene.LoadNewScene(sceneName);
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

/*
 * Police station door. Both actions walk to location and face handle, and Use also takes the
 * handle. The dialogue key is built from doorName, so each door needs its own "Door<name>/Use" and
 * "Door<name>/Inspect" entries.
 */
using UnityEngine;
using System.Collections;

namespace PoliceStation {
		public class DoorInteract : CSInteractableObject {
				public CSWaypoint location;
				public GameObject handle;
				public string doorName;

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use;
				}

				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(location);
								yield return mainCharacter.RotateTowards(handle, 0);
								yield return mainCharacter.PickUp(handle);
								// With doorName "A" this plays "DoorA/Use".
								yield return conversationUI.Play("Door" + doorName + "/Use", gameObject);
						} else if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(location);
								yield return mainCharacter.RotateTowards(handle, 0);
								yield return conversationUI.Play("Door" + doorName + "/Inspect", gameObject);
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

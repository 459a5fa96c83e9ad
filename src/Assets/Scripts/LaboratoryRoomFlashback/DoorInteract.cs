/*
 * Drives a door in the flashback laboratory. Inspect plays dialogue from inspectLocation, while
 * Use has the character step aside, take the handle, open the door, walk through and load the
 * flashback hall scene.
 */
using UnityEngine;
using System.Collections;

namespace LaboratoryRoomFlashback {
		public class DoorInteract : CSInteractableObject {
				public CSWaypoint inspectLocation;
				public GameObject handlePivot;
				public CSWaypoint stepAsideLocation;
				public CSWaypoint moveThrough;

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use;
				}
				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(inspectLocation);
								yield return mainCharacter.RotateTowards(gameObject, 0);
								yield return conversationUI.Play("DoorNormal/Inspect", gameObject);
						} else if (action == CSInteractableActions.Use) {
								// Use approaches from stepAsideLocation and faces handlePivot
								// instead of the door object itself.
								yield return mainCharacter.MoveTo(stepAsideLocation);                                
								yield return mainCharacter.RotateTowards(handlePivot, 0);
								yield return mainCharacter.PickUp(handlePivot);
								Open();
								yield return conversationUI.Play("DoorNormal/Use", gameObject);
								yield return mainCharacter.MoveTo(moveThrough);
								yield return scene.LoadNewScene("HallRoomFlashback");
								// Ends the coroutine once the scene load finishes, skipping the
								// trailing one-frame yield.
								yield break;
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}

				/// <summary>
				/// Open and Close only start the named clip on the legacy Animation component and
				/// return without waiting for it to finish.
				/// </summary>
				public void Open() {
						animation.Play("DoorOpen2");
				}

				public void Close() {
						animation.Play("DoorClose2");
				}
		}
}

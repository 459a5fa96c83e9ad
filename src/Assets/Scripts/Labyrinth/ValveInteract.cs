/*
 * Labyrinth valve that only produces dialogue. Both actions walk to location, turn to the
 * world-space centre of the BoxCollider and play "Valve/Inspect" or "Valve/Use". Using it changes
 * no state and loads nothing, so it can be repeated.
 */
using UnityEngine;
using System.Collections;

namespace Labyrinth {
		public class ValveInteract : CSInteractableObject {
				public CSWaypoint location;

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use;
				}

				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(location);
								yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center), 0);
								yield return conversationUI.Play("Valve/Inspect", gameObject);
						} else if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(location);
								// A BoxCollider is required, because its center is read on each
								// action.
								yield return mainCharacter.RotateTowards(transform.TransformPoint(GetComponent<BoxCollider>().center), 0);
								yield return conversationUI.Play("Valve/Use", gameObject);
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

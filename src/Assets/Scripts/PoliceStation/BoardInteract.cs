/*
 * Police station board. Use and Inspect both walk to location and face the child named "Pivot"
 * before playing their dialogue, and the board holds no state.
 */
using UnityEngine;
using System.Collections;

namespace PoliceStation {
		public class BoardInteract : CSInteractableObject {
				public CSWaypoint location;

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use;
				}

				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						// Branches compare action for equality, so a combination of flags falls
						// through to "Unknown".
						if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(location);
								yield return mainCharacter.RotateTowards(transform.FindChild("Pivot").gameObject, 0);
								yield return conversationUI.Play("Board/Use", gameObject);
						} else if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(location);
								yield return mainCharacter.RotateTowards(transform.FindChild("Pivot").gameObject, 0);
								yield return conversationUI.Play("Board/Inspect", gameObject);
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

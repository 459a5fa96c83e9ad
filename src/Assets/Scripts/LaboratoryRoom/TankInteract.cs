/*
 * Lets the player inspect or use a gas tank, picking dialogue by gasType. The tank keeps no state,
 * so repeated use replays the same lines.
 */
using UnityEngine;
using System.Collections;

namespace LaboratoryRoom {
		public class TankInteract : CSInteractableObject {
				public CSWaypoint inspectLocation;
				public ParticleSystem gas;
				/// <summary>
				/// Appended to the dialogue key, so the default gives "Tank/Inspect/O2" and
				/// "Tank/Use/O2", and each value needs matching dialogue entries.
				/// </summary>
				public string gasType = "O2";

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use;
				}
				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(inspectLocation);
								yield return mainCharacter.RotateTowards(gameObject, 0);
								yield return conversationUI.Play("Tank/Inspect/" + gasType, gameObject);
						} else if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(inspectLocation);                                
								yield return mainCharacter.RotateTowards(gameObject, 0);
								yield return mainCharacter.PickUp(gameObject);
								yield return conversationUI.Play("Tank/Use/" + gasType, gameObject);
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

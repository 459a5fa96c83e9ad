/*
 * Lets the player inspect a pipe or open and close its water flow, with the current state kept in
 * isWaterOpen and read through IsWaterOpen. Both actions first walk the main character to
 * inspectLocation and turn it to face the pipe before any dialogue plays.
 */
using UnityEngine;
using System.Collections;

namespace LaboratoryRoom {
		public class PipeInteract : CSInteractableObject {
				public CSWaypoint inspectLocation;
				public ParticleSystem water;

				/// <summary>
				/// Starts false and is only set in PerformAction, so the first Use takes the
				/// opening branch and starts the water particles.
				/// </summary>
				bool isWaterOpen;

				public bool IsWaterOpen() {
						return isWaterOpen;
				}

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use;
				}
				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(inspectLocation);
								yield return mainCharacter.RotateTowards(gameObject, 0);
								yield return conversationUI.Play("Pipe/Inspect", gameObject);
						} else if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(inspectLocation);                                
								yield return mainCharacter.RotateTowards(gameObject, 0);
								// Closing stops the particles only after the close dialogue ends,
								// and in both branches the flag flips last, so IsWaterOpen still
								// reports the old state while a dialogue is playing.
								if (isWaterOpen) {
										mainCharacter.PickUp(gameObject);
										yield return conversationUI.Play("Pipe/UseClose", gameObject);
										water.Stop();
										isWaterOpen = false;
								} else {
										yield return mainCharacter.PickUp(gameObject);
										water.Play();
										yield return conversationUI.Play("Pipe/UseOpen", gameObject);
										isWaterOpen = true;
								}
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

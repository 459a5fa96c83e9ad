/*
 * Handles the marker. Inspect and Use only play dialogue, while using it with ink consumes the
 * ink, makes the character grab the marker and faint, and ends in a dizzy overlay followed by a
 * load of the laboratory scene. Any other item passed to UseWith gets the "Unknown" response.
 */
using UnityEngine;
using System.Collections;

namespace LaboratoryRoomFlashback {
		public class MarkerInteract : CSInteractableObject {
				public CSWaypoint inspectLocation;
				public CSOverlayUI overlay;

				public override CSInteractableActions GetAvailableActions() {
						return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
				}
				public override IEnumerator PerformAction(CSInteractableActions action, object other) {
						if (action == CSInteractableActions.Inspect) {
								yield return mainCharacter.MoveTo(inspectLocation);
								yield return mainCharacter.RotateTowards(gameObject, 0);
								yield return conversationUI.Play("Marker/Inspect", gameObject);
						} else if (action == CSInteractableActions.Use) {
								yield return mainCharacter.MoveTo(inspectLocation);
								yield return mainCharacter.RotateTowards(gameObject, 0);
								yield return conversationUI.Play("Marker/Use", gameObject);
						} else if (action == CSInteractableActions.UseWith) {
								// The item is matched by its type, so only a CSInk starts the
								// sequence.
								if (other is CSInk) {
										yield return mainCharacter.MoveTo(inspectLocation);
										yield return mainCharacter.RotateTowards(gameObject, 0);
										yield return conversationUI.Play("Marker/UseWithInk", gameObject);
										// The ink is removed under the fixed name "Ink", and the
										// item bar is refreshed right after so it stops showing
										// it.
										scene.items.RemoveFromInventory("Ink");
										scene.itemsUI.UpdateItems();
										yield return mainCharacter.Grab(gameObject);
										// Waits two seconds of scaled game time after the grab
										// before the faint.
										float t = 0;
										while (t < 2) {
												t += Time.deltaTime;
												yield return null;
										}

										mainCharacter.Faint();
										// The overlay dialogue starts before the transition and is
										// awaited after it, so both run at once and the scene
										// loads only after both have finished.
										Coroutine c = overlay.Play("Marker/FeelingDizzy");
										yield return overlay.TransitionIn(4);
										yield return c;
										yield return scene.LoadNewScene("LaboratoryScene");
								} else {
										yield return conversationUI.Play("Unknown", gameObject);
								}
						} else {
								yield return conversationUI.Play("Unknown", gameObject);
						}

						yield return null;
				}
		}
}

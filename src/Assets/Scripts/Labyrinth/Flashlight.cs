/*
 * Runs once when the labyrinth opens. After the scene transition ends and the character's control
 * is secured, it switches on the flashlight if one is in the inventory, and otherwise plays a
 * refusal line and sends the player back up the ladder to the map.
 */
using UnityEngine;
using System.Collections;

namespace Labyrinth {
		public class Flashlight : MonoBehaviour {
				public Light flashlight;
				public LadderInteract ladderInteract;

				IEnumerator Start() {
						CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
						while (!scene.IsSceneTransitionDone()) {
								yield return null;
						}
						// Polls each frame until control is granted; the matching
						// DeallocateControl runs after either branch.
						while (!scene.mainCharacter.TryAllocateControl()) {
								yield return null;
						}
						if (scene.items.HasInInventory("Flashlight")) {
								yield return scene.conversationUI.Play("Flashlight/Open", gameObject);
								flashlight.gameObject.SetActive(true);
						} else {
								yield return scene.conversationUI.Play("Flashlight/NoFlashlight", gameObject);
								yield return StartCoroutine(ladderInteract.PerformAction(CSInteractableActions.Use, null));
								yield return scene.LoadNewScene("Map");
						}
						scene.mainCharacter.DeallocateControl();
				}
		}
}

/*
 * Handles Inspect and Use on this door; Use moves the player into the "ProLab Reception" scene.
 * Use walks to `location`, reaches for `handle`, and starts the "DoorOpen2" clip without waiting
 * for it. It then plays the Use line, walks to `inLocation` and loads the new scene.
 */
using UnityEngine;
using System.Collections;

namespace ProLab {
	public class MainDoorInteract : CSInteractableObjectEx {
		
		public CSWaypoint location;
		
		public CSWaypoint inLocation;

		public GameObject handle;
		
		public override CSInteractableActions GetAvailableActions() {
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other) {
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("MainDoor/Inspect", this.gameObject);				
			} else if(action == CSInteractableActions.Use) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return mainCharacter.PickUp(handle);
				// This is the inherited legacy `animation` component, and the call is not awaited,
				// so the door swings open while the conversation plays.
				animation.Play("DoorOpen2");
				yield return conversationUI.Play("MainDoor/Use", this.gameObject);
				yield return mainCharacter.MoveTo(inLocation);
				// The scene load is awaited only after the character has reached `inLocation`, so
				// the walk through the doorway is seen before the switch.
				yield return scene.LoadNewScene("ProLab Reception");
			} else {	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}

/*
 * Handles the reception door into the lab. Inspect walks up and comments. Use has the main
 * character grab the handle, plays the door's opening animation to its end, walks through and
 * loads the "ProLab" scene.
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class DoorInteract : CSInteractableObject
	{
		public CSWaypoint location;
		public CSWaypoint inLocation;

		public GameObject handle;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction (CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject, 0);
				yield return conversationUI.Play ("Door/Inspect", this.gameObject);
			} else if(action == CSInteractableActions.Use) {
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(handle, 0);
				yield return mainCharacter.PickUp(handle);
				// Uses this object's legacy Animation component. The loop holds the character
				// until "DoorOpen2" stops, so they walk through only once the door is open.
				animation.Play("DoorOpen2");
				while(animation.isPlaying){
					yield return null;
				}
				yield return mainCharacter.MoveTo(inLocation);
				yield return scene.LoadNewScene("ProLab");
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}
	}
}

/*
 * Drives the reception's sliding main door. On Use, the main character walks to location, plays
 * "MainDoor/Use" and turns to the door's "Pivot" child. The two leaves then slide apart, the
 * character heads inside, and the "Map" scene loads after one second. Inspect uses the same
 * waypoint and pivot.
 */
using System.Collections;
using UnityEngine;


namespace ProLabReception
{
	public class MainDoorInteract : CSInteractableObject
	{
		public CSWaypoint location;

		public CSWaypoint inLocation;

		public MainDoorInteract leftDoor;
		public MainDoorInteract rightDoor;
		
		public override CSInteractableActions GetAvailableActions(){
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}

		public override IEnumerator PerformAction(CSInteractableActions action, object other){
			if(action == CSInteractableActions.Inspect) {
				yield return mainCharacter.MoveTo(location);
				// transform.Find needs a child named "Pivot"; if it is missing, the result is null
				// and reading gameObject throws.
				yield return mainCharacter.RotateTowards(transform.Find("Pivot").gameObject, 0);
				yield return conversationUI.Play ("MainDoor/Inspect", this.gameObject);
			} else if(action == CSInteractableActions.Use) {
				yield return this.mainCharacter.MoveTo(location);
				yield return this.conversationUI.Play ("MainDoor/Use", this.gameObject);
				yield return mainCharacter.RotateTowards(transform.Find("Pivot").gameObject, 0);
				
				float t = 0;
				var startLPos = leftDoor.transform.position;
				var startRPos = rightDoor.transform.position;
				
				while(t < 1){
					// The yield comes before the increment, so the first frame draws t = 0. The
					// left leaf ends about one unit toward +x and the right one toward -x.
					leftDoor.transform.position = (1-t) * startLPos + t * (startLPos + new Vector3(1,0,0));
					rightDoor.transform.position = (1-t) * startRPos + t * (startRPos + new Vector3(-1,0,0));
					yield return null;
					t+=Time.deltaTime;
				}
				
				// Not yielded, so the one-second wait below starts at once.
				mainCharacter.MoveTo(inLocation);
				
				t = 0;
				while(t < 1){
					t+=Time.deltaTime;
					yield return null;
				}
				
				yield return scene.LoadNewScene("Map");
			}
			else{
				yield return conversationUI.Play ("Unknown", this.gameObject);
			}
			yield return null;
		}

	}
}

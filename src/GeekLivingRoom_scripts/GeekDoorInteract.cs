/*
 * Door that, on Use, takes the main character to the "GeekHome" scene: the character reaches
 * inspectLocation, faces the door and picks up handlePivot, the DoorOpen2 clip starts, and the new
 * scene loads after a short wait. Inspect just plays a line there.
 */
using UnityEngine;
using System.Collections;

namespace GeekLivingRoom
{
	public class GeekDoorInteract : CSInteractableObject {
		public CSWaypoint inspectLocation;
		public GameObject handlePivot;
		public CSWaypoint moveThrough;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
		
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action==CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				
				yield return conversationUI.Play("GeekDoor/Inspect", gameObject);
			}
			else if(action==CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(inspectLocation);
				yield return mainCharacter.RotateTowards(gameObject, 0);
				yield return mainCharacter.PickUp(handlePivot);
				animation.Play("DoorOpen2");
				// This call is not yielded, so the coroutine goes straight on to the timer instead
				// of waiting for the walk.
				mainCharacter.MoveTo(moveThrough);
				
				float t = 0;
				while(t < 0.4f)
				{
					t += Time.deltaTime;
					yield return null;
				}
	
				yield return scene.LoadNewScene("GeekHome");
			}
			else
			{
				yield return conversationUI.Play("Unknown", gameObject);
			}
			yield return null;
		}
	}
}

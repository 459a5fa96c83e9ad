/*
 * Handles the janitor's door. Use reaches for `handle` and plays a locked line. UseWith a
 * CSJanitorKey opens the door, starts the character walking to `inLocation` and loads
 * "JanitorsQuaters" after one second. The character always faces `handle` rather than the door's
 * pivot.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class JanitorsDoorInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		public	GameObject	handle;
		public	CSWaypoint	inLocation;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use | CSInteractableActions.UseWith;
		}
	
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(handle);
				yield return mainCharacter.PickUp(handle);
				yield return conversationUI.Play("JanitorsDoor/UseLocked", this.gameObject);				
			}
			else if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(handle);
				yield return conversationUI.Play("JanitorsDoor/Inspect", this.gameObject);								
			}			
			else if(action == CSInteractableActions.UseWith)
			{
				// The type check comes before any movement, so an item that is not a key plays
				// "Unknown" without the character walking over.
				if (other is CSJanitorKey) 
				{
					yield return mainCharacter.MoveTo(location);
					yield return mainCharacter.RotateTowards(handle);
					yield return mainCharacter.PickUp(handle);
					yield return conversationUI.Play("JanitorsDoor/UseWithKey", this.gameObject);
					
					animation.Play("DoorOpen2");	
					// The walk is not awaited; the fixed one-second wait decides when the scene
					// loads, even if the character is still walking.
					mainCharacter.MoveTo(inLocation);
					yield return new WaitForSeconds(1.0f);

					yield return scene.LoadNewScene("JanitorsQuaters");
				}
				else
				{
					yield return conversationUI.Play("Unknown", this.gameObject);
				}
			}		
			else
			{	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}

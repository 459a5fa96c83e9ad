/*
 * Handles a locked door that is reused for several doors through `doorName`. Inspect and Use build
 * their conversation keys from that name. Use reaches for `handle` but never opens anything; it
 * only plays the locked line.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class ClosedDoorInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		public	GameObject	handle;
		/// <summary>
		/// This is spliced into the keys, so a value of "A" gives "DoorA/Inspect" and
		/// "DoorA/UseLocked".
		/// </summary>
		public	string		doorName;
		
		public override CSInteractableActions GetAvailableActions()
		{
			return CSInteractableActions.Inspect | CSInteractableActions.Use;
		}
	
		public override IEnumerator PerformAction(CSInteractableActions action, object other)
		{
			if(action == CSInteractableActions.Inspect)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				yield return conversationUI.Play("Door"+doorName+"/Inspect", this.gameObject);				
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				// The reach for the handle is awaited before the locked line plays.
				yield return mainCharacter.PickUp(handle);
				yield return conversationUI.Play("Door"+doorName+"/UseLocked", this.gameObject);								
			}			
			else
			{	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}

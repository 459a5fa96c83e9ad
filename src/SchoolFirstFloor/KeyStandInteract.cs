/*
 * Handles a key stand that grants "JanitorKey". Use gives the key only if it is not already in the
 * inventory and refreshes the items UI, and the Use line plays either way.
 */
using UnityEngine;
using System.Collections;

namespace SchoolFirstFloor
{
	public class KeyStandInteract : CSInteractableObjectEx
	{
		public	CSWaypoint	location;
		public	GameObject	handle;
		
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
				yield return conversationUI.Play("KeyStand/Inspect", this.gameObject);				
			}
			else if(action == CSInteractableActions.Use)
			{
				yield return mainCharacter.MoveTo(location);
				yield return mainCharacter.RotateTowards(this.gameObject);
				
				// The inventory check blocks a duplicate key. On a repeat use the character skips
				// the reach and only hears the line.
				if (!scene.items.HasInInventory("JanitorKey")) 
				{
					yield return mainCharacter.PickUp(handle);
					scene.items.AddToInventory("JanitorKey");
					scene.itemsUI.UpdateItems();
				}
				
				yield return conversationUI.Play("KeyStand/Use", this.gameObject);								
			}			
			else
			{	
				yield return conversationUI.Play("Unknown", this.gameObject);
			}
			
			yield return null;
		}
	}
}
